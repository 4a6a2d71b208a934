/*
 * Holds the state of a Revit dialog that sets up curve drawing. The dialog covers curve type,
 * system type, size (a diameter, or a width and height), workset, status code, horizontal
 * alignment and the a2h angle options. Most values live in the WindowVM property store through
 * PropertyValue/SetPropertyValue, and the RestorableProperty ones can be restored later. init must
 * run first. It binds the shared CRevCurveDialogData, applies its starting position and builds the
 * workset and status-code lists, while derived classes fill curve, system and size lists through
 * the empty virtual hooks. Size and alignment setters refresh alignmentVm offsets or broadcast an
 * annotation redraw. canOkClickedExecute checks that the choices are complete, and okClicked
 * writes them back into the dialog data.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Runtime.InteropServices;

using MessengerUtil = Welvidor.WPFAPI.Message.Messenger;
using RangeAttribute = System.ComponentModel.DataAnnotations.RangeAttribute;
using StaticDialogUtils = Welvidor.WPFAPI.Utils.StaticDialogUtils;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public abstract partial class CRevCurveDrawingBaseVM : WindowVM, IFilterableVM<string>
    {
        /// <summary>
        /// Read here only by isHorAlignmentVisible: when true, the horizontal alignment controls
        /// are hidden.
        /// </summary>
        public virtual bool is3DRoutingTool
        {
            get { return PropertyValue<bool>("is3DRoutingTool"); }
            set { SetPropertyValue("is3DRoutingTool", value); }
        }

        /// <summary>
        /// Always false in this base class, so every electrical branch is inactive unless a derived
        /// class overrides it. Those branches are bend radius visibility, the system requirement in
        /// canOkClickedExecute and updateIsSizingMethodEnabled.
        /// </summary>
        public virtual bool isElectrical
        {
            get
            {
                return false;
            }
        }
            
        /// <summary>
        /// Written by updateIsSizingMethodEnabled from the selected system's classification.
        /// </summary>
        public virtual bool isSizingMethodEnabled 
        { 
            get { return PropertyValue<bool>("isSizingMethodEnabled"); } 
            set { SetPropertyValue("isSizingMethodEnabled", value); }
        }

        public virtual bool isInstallationCodeEnabled
        {
            get { return PropertyValue<bool>("isInstallationCodeEnabled"); }
            set { SetPropertyValue("isInstallationCodeEnabled", value); }
        }

        public virtual bool isStatusCodeEnabled
        {
            get { return PropertyValue<bool>("isStatusCodeEnabled"); }
            set { SetPropertyValue("isStatusCodeEnabled", value); }
        }

        /// <summary>
        /// Mode switch. When true, the angle list is shown (plus bend radius for electrical) and
        /// the system list, reference and horizontal alignment are hidden. canOkClickedExecute then
        /// also checks the free angle and bend radius fields.
        /// </summary>
        public virtual bool isAngleToHorizontal
        {
            get { return PropertyValue<bool>("isAngleToHorizontal"); }
            set { SetPropertyValue("isAngleToHorizontal", value); }
        }
        
        /// <summary>
        /// Systems count as used only outside angle-to-horizontal mode. canOkClickedExecute demands
        /// a chosen system only in that case, and only for non-electrical curves.
        /// </summary>
        public virtual bool isSystemsUsed
        {
            get { return !isAngleToHorizontal; }
        }

        public virtual bool isSystemListVisible
        {
            get { return isSystemsUsed;  }
        }
        
        public virtual bool isReferenceVisible
        {
            get { return !isAngleToHorizontal; }
        }
   
        public virtual bool isAngleListVisible 
        {
            get { return isAngleToHorizontal; }
        }

        public virtual bool isBendRadiusVisible
        {
            get 
            {
                // Both flags must hold. okClicked copies selectedBendRadius into the dialog data
                // only under the same condition.
                return isAngleToHorizontal == true && isElectrical == true;
            }
        }

        public virtual bool isHorAlignmentVisible
        {
            get
            {
                // Hidden in angle-to-horizontal mode and for the 3D routing tool.
                return !isAngleToHorizontal && !is3DRoutingTool;
            }
        }

        public RelayCommand okButtonClickedCmd
        {
            // Kept in a plain field instead of the property store used by the surrounding
            // properties.
            get { return bgow; }
            set { bgow = value; }
        }

        private RelayCommand bgow;

        public virtual string sizeStr
        {
            get { return PropertyValue<string>("sizeStr"); }
        }

        /// <summary>
        /// setSize and setDefaultActiveSize treat the first entry at or above a target as the
        /// nearest size and the last entry as the largest. That only gives the nearest larger size
        /// when the list is ascending.
        /// </summary>
        public virtual ObservableCollection<double> circSizes
        {
            get { return PropertyValue<ObservableCollection<double>>("circSizes"); }
        }

        public virtual ObservableCollection<double> widthSizes
        {
            get { return PropertyValue<ObservableCollection<double>>("widthSizes"); }
        }

        public virtual ObservableCollection<double> heightSizes
        {
            get { return PropertyValue<ObservableCollection<double>>("heightSizes"); }
        }

        /// <summary>
        /// Its offset fields are recomputed whenever the diameter or the height changes.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public virtual CRevAlignmentVM alignmentVm
        {
            get { return PropertyValue<CRevAlignmentVM>("alignmentVm"); }
        }

        /// <summary>
        /// Filled by setHorizontalOffset with the first starting-position distance in whole
        /// millimetres; twoPointOffset gets the second.
        /// </summary>
        public virtual InputFieldVM<int> onePointOffset
        {
            get { return PropertyValue<InputFieldVM<int>>("onePointOffset"); }
        }

        public virtual InputFieldVM<int> twoPointOffset
        {
            get { return PropertyValue<InputFieldVM<int>>("twoPointOffset"); }
        }

        /// <summary>
        /// Kept as text so the input field can hold anything, then checked by the attributes:
        /// numeric, between 1 and 999999, non-empty. The setter calls the virtual diameterChanged
        /// after storing the value.
        /// </summary>
        [CustomValidation(typeof(CRevNumberInputValidator), "isValidNumberInput")]
        [RestorableProperty]
        [Range(1d, 999999d), MinLength(1)]        
        public virtual String selectedDiameter
        {
            get { return PropertyValue<string>("selectedDiameter"); }
            set
            {
                SetPropertyValue("selectedDiameter", value);
                diameterChanged();
            }
        }

        [Range(1d, 999999d), MinLength(1)]
        [CustomValidation(typeof(CRevNumberInputValidator), "isValidNumberInput")]
        [RestorableProperty]
        public virtual String selectedWidth
        {
            get { return PropertyValue<string>("selectedWidth"); }
            set
            {
                // Unlike diameter and height, a new width triggers no alignment refresh here.
                SetPropertyValue("selectedWidth", value);
            }
        }

        [RestorableProperty]
        [MinLength(1), Range(1d, 999999d)]
        [CustomValidation(typeof(CRevNumberInputValidator), "isValidNumberInput")]
        public virtual String selectedHeight
        {
            get { return PropertyValue<string>("selectedHeight"); }
            set
            {
                SetPropertyValue("selectedHeight", value);

                // The value is stored first so that UpdateOffsetFields works with the new height.
                alignmentVm.UpdateOffsetFields();
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Chooses which size inputs are live: true means width and height, false means diameter.
        /// activeSize, setDefaultActiveSize and canOkClickedExecute all branch on it.
        /// </summary>
        [RestorableProperty]
        public virtual bool isRectOvalSerieSelected
        {
            get { return PropertyValue<bool>("isRectOvalSerieSelected"); }
            set
            {
                SetPropertyValue("isRectOvalSerieSelected", value);
            }
        }

        public virtual bool alignmentEnabled 
        {
            get { return PropertyValue<bool>("alignmentEnabled"); }
            set { SetPropertyValue("alignmentEnabled", value); }
        }

        public virtual bool alignmentByCenterLine 
        {
            get { return PropertyValue<bool>("alignmentByCenterLine"); }
            set 
            {                 
                // Storing before refreshing means listeners reacting to the redraw message see the
                // new value.
                SetPropertyValue("alignmentByCenterLine", value);
                refreshHorizontalAlignment();
            }
        }

        public virtual bool horizontalAligment
        {
            get { return PropertyValue<bool>("horizontalAligment"); }
            set 
            {               
                SetPropertyValue("horizontalAligment", value);
                refreshHorizontalAlignment();
            }
        }

        public bool horizontalAligmentAvailable
        {
            get
            {
                // Dereferences dialogData, so it must not be read before init. Only a present,
                // non-zero first distance allows horizontal alignment. The property has no store,
                // so refreshHorizontalAlignment and setHorizontalOffset raise its change
                // notification by hand.
                bool allowed = (dialogData.startingPosition != null && !dialogData.startingPosition.Item1.IsZero);

                GC.KeepAlive(this);

                return allowed;
            }
        }

        public virtual int alignment 
        {
            get { return PropertyValue<int>("alignment"); }
            set { SetPropertyValue("alignment", value); }
        }

        public virtual string junctionType 
        {
            get { return PropertyValue<string>("junctionType"); }
            set { SetPropertyValue("junctionType", value); }
        }

        [RestorableProperty]
        public virtual CRevImageItemVM selectedCurveType 
        {
            get { return PropertyValue<CRevImageItemVM>("selectedCurveType"); }
            set { SetPropertyValue("selectedCurveType", value); }
        }

        [RestorableProperty]
        public virtual CRevImageItemVM selectedSystemType 
        {
            get { return PropertyValue<CRevImageItemVM>("selectedSystemType"); }
            set { SetPropertyValue("selectedSystemType", value); }
        }

        [RestorableProperty]
        public virtual SimpleItemVM selectedStatusCode
        {
            get { return PropertyValue<SimpleItemVM>("selectedStatusCode"); }
            set { SetPropertyValue("selectedStatusCode", value); }
        }

        [RestorableProperty(true)]
        public virtual CRevWorksetListVM wsList
        {
            // Has no setter: createWorksetList replaces the whole list through SetPropertyValue.
            get { return PropertyValue<CRevWorksetListVM>("wsList"); }            
        }

        public SimpleListVM systemImageList
        {
            get { return PropertyValue<SimpleListVM>("systemImageList"); }
            set { SetPropertyValue("systemImageList", value); }
        }

        public SimpleListVM curveImageList
        {
            get { return PropertyValue<SimpleListVM>("curveImageList"); }
            set { SetPropertyValue("curveImageList", value); }
        }

        public virtual string FilterCondition
        {
            get
            {
                string val = null;
                val = PropertyValue<string>("FilterCondition");
                // Null is reported as an empty string, so callers such as updateSystemList never
                // see null from this getter.
                val = (val != null) ? val : string.Empty;
                GC.KeepAlive(this);
                return val;
            }
            set
            {
                SetPropertyValue("FilterCondition", value);
                // Each new filter text is pushed on to the system list at once.
                updateSystemList();
            }
        }

        protected bool m_ignoreCurveDataBySystemUpdate = false;

        /// <summary>
        /// Shared with the drawing side. init assigns it, the list builders read from it, and
        /// onSystemSelected and okClicked write the user's choices into it.
        /// </summary>
        public CRevCurveDialogData dialogData 
        {
            get { return m_dialogData; }
            set { m_dialogData = value; }
        }
        protected CRevCurveDialogData m_dialogData;

        public CRevCurveDialogData lastSavedDialogData
        {
            // Only allowCopyLastUsedDialogData reads it, to decide whether earlier settings may be
            // reused.
            get { return m_lastSavedDialogData; }
            set { m_lastSavedDialogData = value; }
        }
        protected CRevCurveDialogData m_lastSavedDialogData;

        [RestorableProperty]
        public virtual int a2hAngle 
        {
            // Copied into dialogData.selectedAngle on OK. The value 7 makes canOkClickedExecute
            // check a2hFreeAngle.
            get { return PropertyValue<int>("a2hAngle"); }
            set { SetPropertyValue("a2hAngle", value); }
        }

        [RestorableProperty]
        public virtual InputFieldVM<int> a2hFreeAngle
        {
            get { return PropertyValue<InputFieldVM<int>>("a2hFreeAngle"); }
            set { SetPropertyValue("a2hFreeAngle", value); }
        }

        [RestorableProperty]
        public virtual bool a2hContinueDrawing 
        {
            get { return PropertyValue<bool>("a2hContinueDrawing"); }
            set { SetPropertyValue("a2hContinueDrawing", value); }
        }

        [RestorableProperty]
        public virtual bool a2hCreateSide 
        {
            get { return PropertyValue<bool>("a2hCreateSide"); }
            set { SetPropertyValue("a2hCreateSide", value); }
        }

        [RestorableProperty]
        public virtual bool isHorizontal
        {
          get { return PropertyValue<bool>("isHorizontal"); }
          set { SetPropertyValue("isHorizontal", value); }
        }

        [RestorableProperty]
        public virtual int a2hOffsetTolerance
        {
            get { return PropertyValue<int>("a2hOffsetTolerance"); }
            set { SetPropertyValue("a2hOffsetTolerance", value); }
        }
        
        /// <summary>
        /// In angle-to-horizontal mode its value must be valid before OK is allowed;
        /// bendRadiusValidate gives the 1..10000 range.
        /// </summary>
        public virtual InputFieldVM<double> selectedBendRadius
        {
            get { return PropertyValue<InputFieldVM<double>>("selectedBendRadius"); }
            set { SetPropertyValue("selectedBendRadius", value); }
        }

        /// <summary>
        /// Rebuilt as a new collection by createStatusCodeList, always with an empty "no status"
        /// entry first.
        /// </summary>
        public virtual ObservableCollection<SimpleItemVM> statusCodeList
        {
            get { return PropertyValue<ObservableCollection<SimpleItemVM>>("statusCodeList"); }
        }
        #region public methods

        public void setHorizontalOffset(Tuple<DistanceMeasurement, DistanceMeasurement> measurement)
        {
            // measurement must not be null, because both of its items are dereferenced below.
            dialogData.startingPosition = measurement;

            double tmp = measurement.Item1.Distance(UnitTypeId.Millimeters);
            // Rounding to one decimal and then casting truncates. For example, 12.46 becomes 12.5
            // and then 12; -3.97 becomes -4.0 and then -4.
            int horizontalOffset = (int)Math.Round(tmp, 1);

            onePointOffset.Value = horizontalOffset;

            tmp = (measurement.Item2.Distance(UnitTypeId.Millimeters));
            horizontalOffset = (int)Math.Round(tmp, 1);

            twoPointOffset.Value = horizontalOffset;

            // Horizontal alignment turns off only when both distances are zero. Assigning
            // horizontalAligment itself also runs refreshHorizontalAlignment.
            if (measurement.Item1.IsZero && measurement.Item2.IsZero)
            {
                horizontalAligment = false;
            }
            else
            {
                horizontalAligment = true;
            }

            // Hide / show duct offset annotation in modeless UI drawing.
            MessengerUtil.Default.Send(new GenericMessage<CurveDialogAction>(this, CurveDialogAction.RedrawHorAlignmentAnnotation));
            NotifyPropertyChanged("horizontalAligmentAvailable");
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool setSize(CRevCurveElement referenceCurve)
        {
            // A missing reference is the only case that returns false; otherwise the size fields
            // are always assigned.
            if (referenceCurve == null)
            {
                return false;
            }

            if (referenceCurve.isRound())
            {
                double curveDia = Math.Round(referenceCurve.diameter_mm, 1);

                double size = 0.0;

                // Takes the first entry at or above the rounded diameter; if none is large enough,
                // the loop ends on the last entry, and an empty list leaves 0. With sizes {100,
                // 125, 160}, a diameter of 124.96 rounds to 125.0 and picks 125, while 200 picks
                // 160.
                foreach (double s in circSizes)
                {
                    size = s;
                    if (size >= curveDia)
                    {
                        break;
                    }
                }
                selectedDiameter = Convert.ToString(System.Math.Round(size, 1));
            }
            else
            {
                double curveWidth = Math.Round(referenceCurve.width_mm, 1);
                double curveHeight = Math.Round(referenceCurve.height_mm, 1);

                double size = 0.0;

                // Width and height are matched independently, each against its own list, with the
                // same first-at-or-above rule.
                foreach (double s in widthSizes)
                {
                    size = s;
                    if (size >= curveWidth)
                    {
                        break;
                    }
                }

                double heightSize = 0.0;

                foreach (double s in heightSizes)
                {
                    heightSize = s;
                    if (heightSize >= curveHeight)
                    {
                        break;
                    }
                }

                selectedWidth = Convert.ToString(System.Math.Round(size, 1));
                // Height is assigned last, so its alignment refresh runs with both new sizes in
                // place.
                selectedHeight = Convert.ToString(System.Math.Round(heightSize, 1));
            }

            GC.KeepAlive(this);

            return true;
        }

        public virtual void init(CRevCurveElement referenceCurve, CRevCurveDialogData data)
        {
            // Every later member that reads dialogData depends on this assignment, so init must
            // precede them.
            dialogData = data;

            // Uses CRevCurveElement's conversion to bool to decide whether a reference exists;
            // without one, the stored reference is cleared.
            if ((bool)referenceCurve)
            {
                dialogData.selectedReference = referenceCurve.element;
            }
            else
            {
                dialogData.selectedReference = null;
            }

            // data.startingPosition must be non-null here, since setHorizontalOffset dereferences
            // it.
            setHorizontalOffset(data.startingPosition);

             createWorksetList();
             createStatusCodeList();

             isStatusCodeEnabled = true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool getActiveCurveSpace(ref int hSpace_mm, ref int wSpace_mm)
        {
            DimensionData size = null;
            size = activeSize();

            // The -1 start values never reach the outputs: when no size parses, the method returns
            // before the ref parameters are written.
            double hSpace = -1;
            double wSpace = -1;                        

            if (size != null && size.IsRound())
            {
                // The result is the half-extent from the centre. A round 160 gives 80 in both
                // directions; a 400 x 200 rectangle gives wSpace 200 and hSpace 100.
                hSpace = size.Diameter / 2;
                wSpace = hSpace;
            }
            else if (size != null)
            {
                hSpace = size.Height / 2;
                wSpace = size.Width / 2;
            }
            else
            {
                GC.KeepAlive(this);
                return false;
            }

            // Convert.ToInt32 rounds halves to even, so a half-size of 62.5 becomes 62 and 63.5
            // becomes 64.
            hSpace_mm = Convert.ToInt32(hSpace);
            wSpace_mm = Convert.ToInt32(wSpace);

            GC.KeepAlive(this);

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool allowCopyLastUsedDialogData(Document currentDoc)
        {
            // Earlier settings are reusable only when all of these hold: the saved data has a
            // document, that document is still valid and equals currentDoc, and its curve type
            // still exists as a valid object.
            if (lastSavedDialogData != null)
            {
                Document doc = lastSavedDialogData.document;
                if (doc == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (!doc.IsValidObject)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (!doc.Equals(currentDoc))
                {
                    GC.KeepAlive(this);
                    return false;
                }

                CRevCurveType type = lastSavedDialogData.selectedCurveType;
                if (type != null && type.curveType.IsValidObject == true)
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        #endregion // public methods

        #region protected methods

        /// <summary>
        /// Rebuilds the status code list from the dialog data's object statuses, an empty entry
        /// (no status) first, and reselects the dialog data's status code.
        /// </summary>
        protected unsafe void createStatusCodeList()
        {
            ObservableCollection<SimpleItemVM> codes = new ObservableCollection<SimpleItemVM>();
            codes.Add(new SimpleItemVM("", ""));
            // Read through a pointer. When it is null, the list keeps only the empty entry.
            MrvObjectStatus.CObjectStatusArray* statuses = m_dialogData.objectStatusArray;
            if (statuses != null)
            {
                for (int i = 0; i < statuses->count; i++)
                {
                    MrvObjectStatus.CObjectStatus* status = statuses->GetAt(i);
                    codes.Add(new SimpleItemVM(status->code.ToString(), status->description.ToString()));
                }
            }
            SetPropertyValue("statusCodeList", codes);

            foreach (SimpleItemVM code in codes)
            {
                // A null stored code is compared as "", so it selects the empty first entry. If
                // codes repeat, the first match wins.
                if (code.Text1 == (m_dialogData.selectedStatusCode ?? ""))
                {
                    selectedStatusCode = code;
                    break;
                }
            }
        }

        protected DimensionData activeSize()
        {
            // Parses only the inputs of the active mode. Null is returned when any needed input
            // fails to parse, and okClicked stores that null as the selected size.
            if (isRectOvalSerieSelected == true)
            {
                double? width = StaticDialogUtils.DoubleFromString(selectedWidth);
                double? height = StaticDialogUtils.DoubleFromString(selectedHeight);
                if (width.HasValue && height.HasValue)
                {
                    GC.KeepAlive(this);
                    return new DimensionData(width.Value, height.Value);
                }
            }
            else
            {
                double? dia = StaticDialogUtils.DoubleFromString(selectedDiameter);
                if (dia.HasValue)
                {
                    GC.KeepAlive(this);
                    return new DimensionData(dia.Value);
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool canOkClickedExecute(object dmy)
        {
            // When the view model is not in use, OK is allowed without any checks.
            if (this.InUse == false)
            {
                return true;
            }

            // Side effect: every query also enables or disables the alignment controls, depending
            // on whether a curve type is chosen.
            alignmentEnabled = (m_dialogData != null && m_dialogData.selectedCurveType != null) ? true : false;

            if (m_dialogData.selectedCurveType == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            // allow no system to be chosen for system not used curves
            if (!isElectrical && isSystemsUsed && m_dialogData.selectedSystemType == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            if (!alignmentVm.AllFieldsValid)
            {
                GC.KeepAlive(this);
                return false;
            }

            if (isAngleToHorizontal)
            {
                // free angle validation
                if (a2hAngle == 7 && !a2hFreeAngle.IsValueValid)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (!selectedBendRadius.IsValueValid)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }

            // Only the diameter is checked for emptiness here; width and height rely on the
            // attribute checks in ValidateProperties.
            if (isRectOvalSerieSelected == false && string.IsNullOrEmpty(this.selectedDiameter))
            {
                GC.KeepAlive(this);
                return false;
            }

            // Last, the property attributes (Range, MinLength, CustomValidation) are evaluated
            // through ValidateProperties.
            return ValidateProperties();   
        }        
        
        /// <summary>
        /// Selects the reference segment's type in the curve list and takes over its size.
        /// </summary>
        protected virtual void initDialogFieldsByReferenceCurve(CRevCurveElement referenceCurve)
        {
            // Items are matched by the numeric element id of the reference's type. With no match
            // the current selection stays, but the size is still taken over.
            long typeId = Welvidor.RevitAPI.Element.ElemId.GetValue(referenceCurve.TypeElement.Id);
            foreach (SimpleItemVM item in curveImageList.Items)
            {
                if (item.Id == typeId)
                {
                    curveImageList.SelectedItem = item;
                    break;
                }
            }

            setSize(referenceCurve);
        }

        protected virtual void createSystemList()
        {
        }

        /// <summary>
        /// The chosen system type goes to the dialog data; a cleared selection keeps the previous
        /// one.
        /// </summary>
        protected virtual void onSystemSelected(object sender, EventArgs args)
        {
            SimpleItemVM selectedItem = ((SimpleListVM)sender).SelectedItem;
            if (selectedItem != null)
            {
                // List.Find returns null when no system type has that id, so the stored system can
                // become null even though an item was selected.
                m_dialogData.selectedSystemType = m_dialogData.systemTypes.Find(t => Welvidor.RevitAPI.Element.ElemId.GetValue(t.Id) == selectedItem.Id);
            }
        }

        /// <summary>
        /// Stores the dialog's choices in the dialog data for drawing and for the next opening.
        /// </summary>
        protected virtual void okClicked(object buttonObj)
        {
            // Null when the active size text does not parse.
            m_dialogData.selectedSize = activeSize();
            if (selectedStatusCode != null)
            {
                m_dialogData.selectedStatusCode = selectedStatusCode.Text1;
                m_dialogData.selectedStatusCodeDescription = selectedStatusCode.Text2;
            }
            if (wsList != null)
            {
                // The list holds the id as a long; it is narrowed to int for WorksetId.
                m_dialogData.selectedWorksetId = new WorksetId((int)wsList.SelectedWsId);
            }
            m_dialogData.selectedAngle = a2hAngle;
            m_dialogData.continueDrawing = a2hContinueDrawing;
            m_dialogData.createSide = a2hCreateSide;
            if (isBendRadiusVisible)
            {
                // Outside the electrical angle mode, the dialog data's bend radius is left as it
                // was.
                m_dialogData.selectedBendRadius = selectedBendRadius.Value;
            }
        }

        protected virtual void createCurveList()
        {
        }

        protected virtual void updateSystemList()
        {
            // The getter never returns null, so in practice only the list's presence is checked.
            if (systemImageList != null && FilterCondition != null)
            {
                systemImageList.FilterCondition = FilterCondition;
            }

            GC.KeepAlive(this);
        }

        protected virtual void createSizeList(CRevCurveType curveType)
        {
        }

        protected virtual void onCurveSelected(object sender, EventArgs args)
        {
        }

        protected void createWorksetList()
        {
            // For each workset it builds an item and highlights the active workset. It then
            // selects the active workset, or the first item when no active id is available.
            List<SimpleItemVM> worksetItems = new List<SimpleItemVM>();
            WorksetId defWorksetId = null;

            if (dialogData.worksets.Count != 0)
            {
                // dialogData.document must be set, both here and for the username further down.
                WorksetTable worksetTable = dialogData.document.GetWorksetTable();
                defWorksetId = (worksetTable != null) ? worksetTable.GetActiveWorksetId() : null;

                foreach (Workset w in dialogData.worksets)
                {
                    SimpleItemVM item = CRevWorksetListVM.CreateWorksetItem(w.Name, w.Owner, w.Id.IntegerValue, w.IsOpen);
                    if (defWorksetId != null && defWorksetId.IntegerValue == w.Id.IntegerValue)
                    {
                        item.IsHighlighted = true;
                    }

                    worksetItems.Add(item);
                }

                if (defWorksetId == null)
                {
                    // Without an active workset, the first listed workset becomes the default;
                    // this needs at least one item, which the Count check guarantees.
                    defWorksetId = new WorksetId((int)worksetItems[0].Id);
                }
            }

            // An empty workset list still produces a list view model, just with no selection.
            SetPropertyValue("wsList", new CRevWorksetListVM(worksetItems, dialogData.document.Application.Username));

            if (defWorksetId != null)
            {
                wsList.SelectedWsId = (long)defWorksetId.IntegerValue;
            }

            GC.KeepAlive(this);
        }

        protected void refreshHorizontalAlignment()
        {            
            // Hide / show duct offset annotation in modeless UI drawing.
            MessengerUtil.Default.Send(new GenericMessage<CurveDialogAction>(this, CurveDialogAction.RedrawHorAlignmentAnnotation));
            // The computed property has no store of its own, so its change has to be announced by
            // hand.
            NotifyPropertyChanged("horizontalAligmentAvailable");
        }

        protected virtual void diameterChanged()
        {
            // Base behaviour: recompute the alignment offsets for the new diameter. Overrides may
            // add more.
            alignmentVm.UpdateOffsetFields();
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool callActiveCurveSpace(ref int hSpace_mm, ref int wSpace_mm)
        {
            // Calls through the virtual method, so a derived override of getActiveCurveSpace is
            // what runs.
            bool result = getActiveCurveSpace(ref hSpace_mm, ref wSpace_mm);
            return result;
        }

        // Return: Sizing Method enabled
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected bool updateIsSizingMethodEnabled()
        {
            // Electrical curves never offer sizing method or installation code.
            if (isElectrical)
            {
                isSizingMethodEnabled = false;
                isInstallationCodeEnabled = false;
            }
            else
            {
                // For non-electrical curves a system type must already be selected, since its
                // classification is read without a null check.
                switch (m_dialogData.selectedSystemType.SystemClassification)
                {
                    // These classifications disable the sizing method; every other classification
                    // enables it. The installation code is enabled in both cases.
                    case MEPSystemClassification.FireAlarm:
                    case MEPSystemClassification.Security:
                    case MEPSystemClassification.NurseCall:
                    case MEPSystemClassification.Communication:
                    case MEPSystemClassification.DataCircuit:
                    case MEPSystemClassification.Controls:
                    case MEPSystemClassification.PowerCircuit:
                        isSizingMethodEnabled = false;
                        break;
                    default:
                        isSizingMethodEnabled = true;
                        break;
                }

                isInstallationCodeEnabled = true;
            }

            return isSizingMethodEnabled;
        }

        protected void setDefaultActiveSize(double oldDiameter, double oldWidth, double oldHeight)
        {            
            ObservableCollection<double> w = PropertyValue<ObservableCollection<double>>("widthSizes");
            ObservableCollection<double> h = PropertyValue<ObservableCollection<double>>("heightSizes");
            ObservableCollection<double> d = PropertyValue<ObservableCollection<double>>("circSizes");

            // Picks, in order of preference: an entry equal to the old size (within 0.0001), then
            // the first entry larger than it, then the largest entry if an old size existed, then
            // the first entry. With {100, 125, 160}, an old size of 124 gives 125, 125 gives 125,
            // 200 gives 160, and 0 gives 100.
            if (isRectOvalSerieSelected == false)
            {
                double setDia = 0.0;
                foreach (double dia in d)
                {
                    if (Math.Abs(dia - oldDiameter) < 0.0001)
                    {
                        // An exact match always overwrites, while a larger entry is taken only
                        // while nothing is set yet. In an ascending list, the exact match
                        // therefore wins over any later larger entry.
                        setDia = dia;
                    }
                    else if (setDia == 0.0 && dia - oldDiameter > 0.0001)
                    {
                        setDia = dia;
                    }
                }

                double maxDia = 0.0;
                if (d.Count > 0)
                {
                    maxDia = d[d.Count - 1];
                }

                // Value was not found but old value exists and highest value with the same size group was set before                
                if (oldDiameter > 0.0001 && setDia < 0.0001)
                {
                    setDia = maxDia;
                }

                if (setDia > 0.0001)
                {
                    selectedDiameter = Convert.ToString(System.Math.Round(setDia, 1));
                }
                else if (d.Count > 0)
                {
                    selectedDiameter = Convert.ToString(System.Math.Round(d[0], 1));
                }
                // "1" is the lowest value the Range and MinLength attributes accept, so the hidden
                // inputs still pass ValidateProperties. Setting height also refreshes the
                // alignment offsets.
                selectedWidth = "1";
                selectedHeight = "1";
            }
            else
            {
                double setWidth = 0.0;
                double setHeight = 0.0;

                // Width and height follow the same preference order as the diameter, each with its
                // own list and its own fallback to that list's last entry.
                foreach (double width in w)
                {
                    if (Math.Abs(width - oldWidth) < 0.0001)
                    {
                        setWidth = width;
                    }
                    else if (setWidth == 0 && width - oldWidth > 0.0001)
                    {
                        setWidth = width;
                    }
                }

                double maxWidth = 0.0;
                if (w.Count > 0)
                {
                    maxWidth = w[w.Count - 1];
                }

                foreach (double height in h)
                {
                    if (Math.Abs(height - oldHeight) < 0.0001)
                    {
                        setHeight = height;
                    }
                    else if (setHeight == 0 && height - oldHeight > 0.0001)
                    {
                        setHeight = height;
                    }
                }

                double maxHeight = 0.0;
                if (h.Count > 0)
                {
                    maxHeight = h[h.Count - 1];
                }

                // Value was not found but old value exists and highest value with the same size group was set before                
                if (oldWidth > 0.0001 && setWidth < 0.0001)
                {
                    setWidth = maxWidth;
                }

                if (oldHeight > 0.0001 && setHeight < 0.0001)
                {
                    setHeight = maxHeight;
                }

                if (setWidth > 0.0001)
                {
                    selectedWidth = Convert.ToString(System.Math.Round(setWidth, 1));
                }
                else if (w.Count > 0)
                {
                    selectedWidth = Convert.ToString(System.Math.Round(w[0], 1));
                }

                if (setHeight > 0.0001)
                {
                    selectedHeight = Convert.ToString(System.Math.Round(setHeight, 1));
                }
                else if (h.Count > 0)
                {
                    selectedHeight = Convert.ToString(System.Math.Round(h[0], 1));
                }

                // The hidden diameter gets the same "1" placeholder, which also runs
                // diameterChanged.
                selectedDiameter = "1";
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool a2hFreeAngleValidate(int value, ref string err)
        {
            err = string.Empty;
            // The valid range is 1 to 90 inclusive; on success err is left empty.
            if (value < 1 || value > 90)
            {
                err = "1..90";
                return false;
            }

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool bendRadiusValidate(double value, ref string err)
        {
            err = string.Empty;
            // The valid range is 1 to 10000 inclusive; on success err is left empty.
            if (value < 1 || value > 10000)
            {
                err = "1..10000";
                return false;
            }

            return true;
        }

        #endregion // protected methods
    }
}
