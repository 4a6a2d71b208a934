/*
 * Drives the dialog for a sewer connection to a device connector. init must run first: it stores
 * the route settings pointer and reads the connector's direction and height. From these it picks
 * which options are shown and enabled, and computes the millimetre ceiling that checkFloorOffset
 * enforces on the floor offset field. checkFloorOffset compares each accepted value with the
 * offset in the route settings and raises valueChanged, while the refresh command runs
 * updateConfiguration only while canUpdateConfiguration holds. OnWindowLoaded restores the saved
 * slope and floor offset (-1 meaning none saved), and ConfirmOnOK writes the current choices back
 * into those saved properties.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public unsafe class CRevSewerDeviceConnectionVM : CRevSewerConnectionVM, IConfirmOnExitVM
    {
        public CRevSewerDeviceConnectionVM(Document document) : base(document)
        {
            // -1 means no slope is saved; OnWindowLoaded restores a slope only when saveSlope is
            // zero or more.
            saveSlope = -1;

            String _errorStr = CRevString.localStr(60554, "Invalid format");
            // Every value typed into the floor offset field goes through checkFloorOffset, which
            // may replace the default error text with a maximum-value message.
            InputFieldVM<int>.ValidationDelegate _valFunction = new InputFieldVM<int>.ValidationDelegate(checkFloorOffset);
            floorOffset = new InputFieldVM<int>(_errorStr, _valFunction);
            saveFloorOffset = -1;
            // floorOffset must exist before this line, because the autoFloorOffset setter reaches
            // floorOffset.IsEnabled whenever InUse is true.
            autoFloorOffset = true;
            rotateSewer = true;

            Action<object> _updateMethod = (p => updateConfiguration(p));
            Predicate<object> _canUpdateMethod = (p => canUpdateConfiguration(p));
            // The refresh button reruns updateConfiguration and is enabled only while
            // canUpdateConfiguration returns true.
            refreshButton = new RelayCommand(_updateMethod, _canUpdateMethod);
            showConnectionSettings = true;
        }

        public virtual bool isFloorOffsetEnabled
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }
        public virtual InputFieldVM<int> floorOffset
        {
            get
            {
                InputFieldVM<int> _val = PropertyValue<InputFieldVM<int>>();
                return _val;
            }
            set
            {
                SetPropertyValue<InputFieldVM<int>>(value);
            }
        }

        /// <summary>
        /// Saved floor offset in millimetres; -1 means nothing is saved. OnWindowLoaded divides it
        /// by 1000 before storing it in the route settings.
        /// </summary>
        [RestorablePropertyAttribute]
        public virtual int saveFloorOffset
        {
            get
            {
                int _val = PropertyValue<int>();
                return _val;
            }
            set
            {
                SetPropertyValue<int>(value);
            }
        }

        public virtual bool showAutoFloorOffsetSettings
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        public virtual bool rotateSewerIsEnabled
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }
        public virtual bool autoFloorOffsetIsEnabled
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Set by setAutoSolverSettings when the solver changed the matching field, and cleared
        /// again by hideAutoSolverBorders.
        /// </summary>
        public virtual bool isAutoSolverVerticallyFromDeviceChanged
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }
        public virtual bool isAutoSolverUseFloorOffsetChanged
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        [RestorablePropertyAttribute]
        public bool verticallyFromDevice
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);

                // The toggle has an effect only when init found a non-vertical device connector.
                // In that case it switches the second angle list and the auto floor offset options
                // together, then refreshes the configuration.
                if (this.showVerticallyFromDevice)
                {
                    if (value)
                    {
                        hasSecondAngleList = true; // if this is modified, need to change comparison in UpdateConfiguration method
                        showAutoFloorOffsetSettings = true;
                    }
                    else
                    {
                        hasSecondAngleList = false;
                        showAutoFloorOffsetSettings = false;
                    }

                    updateConfiguration(value);
                }
            }
        }

        [RestorablePropertyAttribute]
        public bool autoFloorOffset
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);

                // While the dialog is in use, automatic offset and the manual field exclude each
                // other. The configuration is refreshed even when the dialog is not in use.
                if (InUse)
                {
                    if (value == true)
                    {
                        floorOffset.IsEnabled = false;
                    }
                    else
                    {
                        floorOffset.IsEnabled = true;
                    }
                }
                updateConfiguration(value);
            }
        }

        [RestorablePropertyAttribute]
        public bool rotateSewer
        {
            get
            {
                bool _val = PropertyValue<bool>();
                return _val;
            }
            set
            {
                SetPropertyValue<bool>(value);
                this.updateConfiguration(value);
            }
        }


        /// <summary>
        /// Millimetre bounds for the floor offset field. _floorOffsetMax is computed by init from
        /// the connector height, and until then it stays 0, so any positive entry fails validation.
        /// </summary>
        private int _floorOffsetMin = 0;
        private int _floorOffsetMax = 0;

        /// <summary>
        /// Records whether the last accepted floor offset differed from the route settings value;
        /// disableRefreshButton clears valueChanged only while this is false.
        /// </summary>
        private bool _floorOffsetValueChanged = false;


        public override void OnWindowLoaded()
        {

            // The saved slope is in rise per 1000 mm. It is converted to internal units and
            // formatted with the document's piping-slope units, so that it can be matched against
            // the text of the list items.
            if (saveSlope >= 0)
            {
                string _slope_str = UnitFormatUtils.Format(TheActiveDoc.GetUnits(), SpecTypeId.PipingSlope, UnitUtils.ConvertToInternalUnits(saveSlope, UnitTypeId.RiseDividedBy1000Millimeters), false);
                SimpleItemVM _defSlopeItem = null;
                bool _defaultPresentInList = false;
                // The first item is kept as a fallback, and the loop stops at the first item whose
                // text equals the formatted saved slope.
                foreach (SimpleItemVM _item in slopes)
                {
                    if (_defSlopeItem is null)
                    {
                        _defSlopeItem = _item;
                    }
                    if (_item.Text1 == _slope_str)
                    {
                        selectedSlope = _slope_str;
                        _defaultPresentInList = true;
                        break;
                    }
                }
                if (!_defaultPresentInList)
                {
                    selectedSlope = _defSlopeItem.Text1;
                }
            }

            if (saveFloorOffset != -1)
            {
                // A saved offset is applied only to an enabled field and only when it is strictly
                // below the ceiling. It is written to the route settings in metres (250 mm becomes
                // 0.25) and to the field in millimetres.
                if ((floorOffset.IsEnabled) && (saveFloorOffset < _floorOffsetMax))
                {
                    RouteSettingsAccess.setOutputFloorLvlOffset(TheRouteSettings, (saveFloorOffset / 1000.0));
                    floorOffset.Value = saveFloorOffset;
                }
            }

            // Automatic offset overrides whatever was restored above by locking the field.
            if (showAutoFloorOffsetSettings && autoFloorOffset)
            {
                floorOffset.IsEnabled = false;
            }

            if (!hasSecondAngleList)
            {
                slopeOverride = true;
            }

            // The window opens with valueChanged false, whatever the restores above did to it.
            valueChanged = false;
            base.OnWindowLoaded();
        }


        /// <summary>
        /// Must run before the window loads, because checkFloorOffset, OnWindowLoaded and the floor
        /// offset ceiling all depend on the settings pointer and the geometry read here.
        /// </summary>
        public unsafe void init(CRouteSettings* settings, CRevConnector deviceConnector, CRevDetailedElement curvePartElem, CRevConnector fittingConn)
        {
            TheRouteSettings = settings;
            CRevCurveElement curveElem = null;
            if ((bool)curvePartElem && curvePartElem.isCurve())
            {
                curveElem = new CRevCurveElement(curvePartElem.element);
            }
            double deviceLevel = 0;

            // In a plan-type view the view's generating level is the reference height; in a 3D
            // view, which has no such level, the device element's own level is used instead.
            if ((bool)deviceConnector)
            {
                if (TheActiveDoc.ActiveView.ViewType != ViewType.ThreeD)
                {

                    Level deviceLvl = TheActiveDoc.ActiveView.GenLevel;
                    if (deviceLvl != null)
                    {
                        deviceLevel = deviceLvl.ProjectElevation;
                    }
                }
                else
                {
                    CRevProductElement _tmpElement = new CRevProductElement(deviceConnector.owner);
                    deviceLevel = _tmpElement.level.ProjectElevation;
                }

                // A non-vertical connector gets the vertically-from-device option, a locked floor
                // offset field and no second angle list. A vertical connector gets an editable
                // floor offset and the auto-offset options instead.
                if (!CRevGeomUtils.isVertical(deviceConnector.direction))
                {
                    showVerticallyFromDevice = true;
                    slopeOverrideEnabled = false;
                    slopeOverride = true;

                    CRevProductElement _deviceElement = new CRevProductElement(deviceConnector.owner);
                    bool connectedToEndConnNotMain = false;
                    CRevConnectorSet connectedConn = _deviceElement.endConnectors.connectorsByConnectionState(CRevConnectionState.Connected);
                    // If any end connector of the device is already connected, sewer rotation is
                    // turned off and its settings are hidden; otherwise rotation is on and shown.
                    if (connectedConn.size > 0)
                    {
                        connectedToEndConnNotMain = true;

                    }
                    if (connectedToEndConnNotMain)
                    {
                        rotateSewer = false;
                        showSewerSettings = false;
                    }
                    else
                    {
                        rotateSewer = true;
                        showSewerSettings = true;
                    }

                    floorOffset.IsEnabled = false;
                    hasSecondAngleList = false;
                    showAutoFloorOffsetSettings = false;
                }
                else // vertical, device on floor
                {
                    showVerticallyFromDevice = false;
                    slopeOverrideEnabled = true;
                    slopeOverride = true;

                    floorOffset.IsEnabled = true;
                    showSewerSettings = false;
                    hasSecondAngleList = true;
                    showAutoFloorOffsetSettings = true;
                }
                // Feet to millimetres: a connector 1.5 ft above its level gives a maximum of 457 mm.
                _floorOffsetMax = (int)((deviceConnector.connector.Origin.Z - deviceLevel) * 304.8);
            }


            double connectorMin = 0;
            double connectorMax = 0;
            if ((bool)curveElem)
            {
                foreach (CRevConnector conn in curveElem.endConnectors)
                {
                    if (connectorMin == 0 || conn.connector.Origin.Z < connectorMin)
                    {
                        connectorMin = conn.connector.Origin.Z;
                    }
                    if (connectorMax == 0 || conn.connector.Origin.Z > connectorMax)
                    {
                        connectorMax = conn.connector.Origin.Z;
                    }
                }
            }
            else if ((bool)curvePartElem && curvePartElem.isFitting() && fittingConn != null)
            {
                connectorMax = fittingConn.connector.Origin.Z;
            }


            // Everything starts enabled. Connecting to the main pipe is then blocked when the part
            // is a vertical curve or a fitting.
            connectionTypeIsEnabled = true;
            connectionToMainPipeEnabled = true;
            slopeIsEnabled = true;
            rotateSewerIsEnabled = true;
            autoFloorOffsetIsEnabled = true;

            if ((bool)curveElem && curveElem.isVertical())
            {
                connectionToMainPipeEnabled = false;
            }
            else if ((bool)curvePartElem && curvePartElem.isFitting())
            {
                connectionToMainPipeEnabled = false;
            }

            valueChanged = false;
        }


        /// <summary>
        /// A disabled field accepts any value. A value above _floorOffsetMax fails, and the maximum
        /// is appended to the message: with a maximum of 457, entering 500 fails. A passing value
        /// only sets or clears the change flag.
        /// </summary>
        public unsafe bool checkFloorOffset(int val, ref String err)
        {
            if (!floorOffset.IsEnabled)
            {
                GC.KeepAlive(this);
                return true;
            }

            if (val > _floorOffsetMax)
            {
                err = CRevString.localStr(61002, "Floor offset cannot be greater than device connector elevation:");
                String maxValStr = Convert.ToString(_floorOffsetMax);
                err = $"{err} {maxValStr}";
                GC.KeepAlive(this);
                return false;
            }

            _floorOffsetValueChanged = false;
            // The route settings hold metres and the value is truncated to whole millimetres, so
            // 0.2505 m compares as 250.
            int savedFloorOffset = (int)(RouteSettingsAccess.getOutputFloorLvlOffset(TheRouteSettings) * 1000);
            if (val != savedFloorOffset)
            {
                _floorOffsetValueChanged = true;
                valueChanged = true;
            }
            else
            {
                // _floorOffsetValueChanged was reset just above, so this call always clears
                // valueChanged when the value matches the settings.
                disableRefreshButton();
            }


            return true;
        }
        public void disableRefreshButton()
        {
            if (!_floorOffsetValueChanged)
            {
                valueChanged = false;
            }
        }

        public void setFloorOffset(double floorOffset_m)
        {
            // Metres are converted to whole millimetres, so 0.2496 becomes 249.6 and is rounded to
            // 250.
            int floorOffset_mm = (int)Math.Round(floorOffset_m * 1000, 0);
            floorOffset.Value = floorOffset_mm;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Refresh is allowed only while the dialog is in use and the floor offset field holds a
        /// valid value.
        /// </summary>
        public bool canUpdateConfiguration(object dmy)
        {
            if (InUse)
            {
                if (floorOffset.IsValueValid)
                {
                    GC.KeepAlive(this);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public override void disableSelections()
        {
            base.disableSelections();
            // The device-specific controls are locked in addition to those the base class
            // disables.
            floorOffset.IsEnabled = false;
            rotateSewerIsEnabled = false;
            autoFloorOffsetIsEnabled = false;
        }

        public override void hideAutoSolverBorders()
        {
            isAutoSolverVerticallyFromDeviceChanged = false;
            isAutoSolverUseFloorOffsetChanged = false;
        }

        public unsafe void setAutoSolverSettings(CRouteSettings* settings)
        {
            // settingInitOngoing stays true while the properties below are assigned, and their
            // setters call updateConfiguration.
            settingInitOngoing = true;

            // Both fields are copied and highlighted only when the vertically-from-device setting
            // differs. A difference in the floor offset setting alone is not copied.
            if (RouteSettingsAccess.getVerticallyFromDevice(settings) != verticallyFromDevice)
            {
                isAutoSolverVerticallyFromDeviceChanged = true;
                isAutoSolverUseFloorOffsetChanged = true;

                verticallyFromDevice = RouteSettingsAccess.getVerticallyFromDevice(settings);
                autoFloorOffset = RouteSettingsAccess.getUseFloorLvlOffset(settings);


                setInfoText(CRevString.localStr(67928, "Connections to device(s) are attempting to resolve automatically and any resulting changed fields are highlighted in green."));
            }
            settingInitOngoing = false;
        }

        public virtual bool ConfirmOnOK()
        {
            SimpleItemVM currItem = null;
            if (slopes.CurrentItem != null)
            {
                currItem = (SimpleItemVM)slopes.CurrentItem;
                double slopeDouble = (double)currItem.ValueDouble;
                // The list holds percentages, while saveSlope is kept in rise per 1000 mm, so 2%
                // is saved as 20.
                double slope_m = UnitUtils.Convert(slopeDouble, UnitTypeId.Percentage, UnitTypeId.RiseDividedBy1000Millimeters);

                saveSlope = slope_m;
            }

            // A disabled field leaves the earlier saved offset untouched.
            if (floorOffset.IsEnabled)
            {
                saveFloorOffset = floorOffset.Value;
            }

            saveBranchAngle = selectedBranchAngle;

            saveLastUsedAngles();

            return true;
        }
        /// <summary>
        /// Cancelling saves nothing and never blocks closing.
        /// </summary>
        public virtual bool ConfirmOnCancel()
        {
            bool _dummy = true;
            return _dummy;
        }
    }
}
