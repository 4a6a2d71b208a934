/*
 * A WPF view model for a Revit pipe connection dialog. It holds the L, D, H and dH input fields,
 * the pipe type, insulation and sizing method lists, the connection options, an error list and a
 * set of highlight flags, all stored through the base PropertyValue and SetPropertyValue calls.
 * Option setters and commands go through updateConfiguration, which raises confChanged and then
 * clears errors and highlight flags, but only while InUse is true and settingInitOngoing is false.
 * OnWindowLoaded must run after the fields and lists are assigned, because it attaches handlers,
 * sets validation ranges and restores the saved selections. setAutoSolverSettings pulls results
 * from native route settings, ConfirmOnOK saves the chosen pipe type, and Dispose releases
 * previewVm.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.RevitAPI.Common;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevPipeConnectionVM : WindowVM, IConfirmOnExitVM, IDisposable
    {
        /// <summary>
        /// Resolves the element ids held by pipeTypes items into Revit elements in
        /// selectedCurveType.
        /// </summary>
        private Autodesk.Revit.DB.Document m_document;

        /// <summary>
        /// Nested alignment view model whose center offset is kept in step with dHValue through
        /// referenceElevation, in onBranchOffsetChanged and offsetUpdated.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public virtual CRevAlignmentVM alignmentVm
        {
            get { return PropertyValue<CRevAlignmentVM>("alignmentVm"); }
            set { base.SetPropertyValue<CRevAlignmentVM>("alignmentVm", value); }
        }

        /// <summary>
        /// Set only by addErrors for fatalError entries and cleared only by resetFields.
        /// </summary>
        public virtual bool hasErrors
        {
            get { return PropertyValue<bool>("hasErrors"); }
            set { base.SetPropertyValue<bool>("hasErrors", value); }
        }

        public virtual string errorText
        {
            get { return PropertyValue<string>("errorText"); }
            set { base.SetPropertyValue<string>("errorText", value); }
        }

        public virtual string infoText
        {
            get { return PropertyValue<string>("infoText"); }
            set { base.SetPropertyValue<string>("infoText", value); }
        }

        /// <summary>
        /// View over errorList; addErrors and resetFields call Refresh after each change to
        /// errorList so the list shown stays current.
        /// </summary>
        public virtual ListCollectionView errors
        {
            get { return PropertyValue<ListCollectionView>("errors"); }
            set { base.SetPropertyValue<ListCollectionView>("errors", value); }
        }

        /// <summary>
        /// Its validation range of 10 to 500 is set in OnWindowLoaded, not here.
        /// </summary>
        [RestorableProperty()]
        public virtual InputFieldVM<double> LValue
        {
            get { return PropertyValue<InputFieldVM<double>>("LValue"); }
            set { base.SetPropertyValue<InputFieldVM<double>>("LValue", value); }
        }

        public virtual bool showLValue
        {
            get { return PropertyValue<bool>("showLValue"); }
            set { base.SetPropertyValue<bool>("showLValue", value); }
        }

        /// <summary>
        /// Its validation range of 20 to 500 is set in OnWindowLoaded.
        /// </summary>
        [RestorableProperty()]
        public virtual InputFieldVM<double> DValue
        {
            get { return PropertyValue<InputFieldVM<double>>("DValue"); }
            set { base.SetPropertyValue<InputFieldVM<double>>("DValue", value); }
        }

        /// <summary>
        /// Held in millimetres, the unit setHeight takes and setAutoSolverSettings converts to; its
        /// range of -99999 to 99999 is set in OnWindowLoaded.
        /// </summary>
        [RestorableProperty()]
        public virtual InputFieldVM<double> HValue
        {
            get { return PropertyValue<InputFieldVM<double>>("HValue"); }
            set { base.SetPropertyValue<InputFieldVM<double>>("HValue", value); }
        }

        /// <summary>
        /// Offset added to referenceElevation to give the alignment center offset; changes go to
        /// onBranchOffsetChanged rather than onSettingsValueChanged.
        /// </summary>
        [RestorableProperty()]
        public virtual InputFieldVM<double> dHValue
        {
            get { return PropertyValue<InputFieldVM<double>>("dHValue"); }
            set { base.SetPropertyValue<InputFieldVM<double>>("dHValue", value); }
        }

        public virtual bool enableUseExactL
        {
            get { return PropertyValue<bool>("enableUseExactL"); }
            set { base.SetPropertyValue<bool>("enableUseExactL", value); }
        }

        public virtual bool showUseExactL
        {
            get { return PropertyValue<bool>("showUseExactL"); }
            set { base.SetPropertyValue<bool>("showUseExactL", value); }
        }

        public virtual string connectionTypeImage1
        {
            get { return PropertyValue<string>("connectionTypeImage1"); }
            set { base.SetPropertyValue<string>("connectionTypeImage1", value); }
        }

        public virtual string connectionTypeImage2
        {
            get { return PropertyValue<string>("connectionTypeImage2"); }
            set { base.SetPropertyValue<string>("connectionTypeImage2", value); }
        }

        public virtual string connectionTypeImage3
        {
            get { return PropertyValue<string>("connectionTypeImage3"); }
            set { base.SetPropertyValue<string>("connectionTypeImage3", value); }
        }

        public virtual string connectionTypeToolTip1
        {
            get { return PropertyValue<string>("connectionTypeToolTip1"); }
            set { base.SetPropertyValue<string>("connectionTypeToolTip1", value); }
        }

        public virtual string connectionTypeToolTip2
        {
            get { return PropertyValue<string>("connectionTypeToolTip2"); }
            set { base.SetPropertyValue<string>("connectionTypeToolTip2", value); }
        }

        public virtual string connectionTypeToolTip3
        {
            get { return PropertyValue<string>("connectionTypeToolTip3"); }
            set { base.SetPropertyValue<string>("connectionTypeToolTip3", value); }
        }

        public virtual bool showConnectionType3
        {
            get { return PropertyValue<bool>("showConnectionType3"); }
            set { base.SetPropertyValue<bool>("showConnectionType3", value); }
        }

        public virtual string settingsImage
        {
            get { return PropertyValue<string>("settingsImage"); }
            set { base.SetPropertyValue<string>("settingsImage", value); }
        }

        public virtual ListCollectionView pipeTypes
        {
            get { return PropertyValue<ListCollectionView>("pipeTypes"); }
            set { base.SetPropertyValue<ListCollectionView>("pipeTypes", value); }
        }

        /// <summary>
        /// Written by ConfirmOnOK from the chosen pipe type and read by OnWindowLoaded to preselect
        /// the matching item in pipeTypes.
        /// </summary>
        [RestorableProperty()]
        public virtual long lastUsedPipeTypeId
        {
            get { return PropertyValue<long>("lastUsedPipeTypeId"); }
            set { base.SetPropertyValue<long>("lastUsedPipeTypeId", value); }
        }

        public virtual ListCollectionView insulationTypes
        {
            get { return PropertyValue<ListCollectionView>("insulationTypes"); }
            set { base.SetPropertyValue<ListCollectionView>("insulationTypes", value); }
        }

        public virtual ListCollectionView sizingMethods
        {
            get { return PropertyValue<ListCollectionView>("sizingMethods"); }
            set { base.SetPropertyValue<ListCollectionView>("sizingMethods", value); }
        }

        [RestorableProperty()]
        public virtual string selectedSizingMethod
        {
            get { return PropertyValue<string>("selectedSizingMethod"); }
            set { base.SetPropertyValue<string>("selectedSizingMethod", value); }
        }

        /// <summary>
        /// Matched against Text1 of the insulationTypes items in OnWindowLoaded; a null or empty
        /// value leaves the insulation selection unchanged.
        /// </summary>
        public virtual string selectedICode
        {
            get { return PropertyValue<string>("selectedICode"); }
            set { base.SetPropertyValue<string>("selectedICode", value); }
        }

        public virtual bool isOtherPipeConnection
        {
            get { return PropertyValue<bool>("isOtherPipeConnection"); }
            set { base.SetPropertyValue<bool>("isOtherPipeConnection", value); }
        }

        /// <summary>
        /// Set by edits to dH or to the alignment offsets and cleared by resetFields,
        /// refreshBranchOffset, branchAngle changes and OnWindowLoaded.
        /// </summary>
        public virtual bool branchOffsetChanged
        {
            get { return PropertyValue<bool>("branchOffsetChanged"); }
            set { base.SetPropertyValue<bool>("branchOffsetChanged", value); }
        }

        /// <summary>
        /// Set by any L, D or H edit and by setHeight; cleared only by refreshSettings, since
        /// resetFields leaves it as it is.
        /// </summary>
        public virtual bool settingsChanged
        {
            get { return PropertyValue<bool>("settingsChanged"); }
            set { base.SetPropertyValue<bool>("settingsChanged", value); }
        }

        /// <summary>
        /// The isAutoSolver flags below are set by setAutoSolverSettings where a native result
        /// differs from the field, and all are cleared together by hideAutoSolverBorders.
        /// </summary>
        public virtual bool isAutoSolverChangedH
        {
            get { return PropertyValue<bool>("isAutoSolverChangedH"); }
            set { base.SetPropertyValue<bool>("isAutoSolverChangedH", value); }
        }

        public virtual bool isAutoSolverChangedL
        {
            get { return PropertyValue<bool>("isAutoSolverChangedL"); }
            set { base.SetPropertyValue<bool>("isAutoSolverChangedL", value); }
        }

        public virtual bool isAutoSolverChangedD
        {
            get { return PropertyValue<bool>("isAutoSolverChangedD"); }
            set { base.SetPropertyValue<bool>("isAutoSolverChangedD", value); }
        }

        public virtual bool isAutoSolverConnType1Changed
        {
            get { return PropertyValue<bool>("isAutoSolverConnType1Changed"); }
            set { base.SetPropertyValue<bool>("isAutoSolverConnType1Changed", value); }
        }

        public virtual bool isAutoSolverConnType2Changed
        {
            get { return PropertyValue<bool>("isAutoSolverConnType2Changed"); }
            set { base.SetPropertyValue<bool>("isAutoSolverConnType2Changed", value); }
        }

        public virtual bool isAutoSolverConnType3Changed
        {
            get { return PropertyValue<bool>("isAutoSolverConnType3Changed"); }
            set { base.SetPropertyValue<bool>("isAutoSolverConnType3Changed", value); }
        }

        public virtual bool isAutoSolverChangedBranchOffset
        {
            get { return PropertyValue<bool>("isAutoSolverChangedBranchOffset"); }
            set { base.SetPropertyValue<bool>("isAutoSolverChangedBranchOffset", value); }
        }

        public virtual bool isAutoSolverExactL
        {
            get { return PropertyValue<bool>("isAutoSolverExactL"); }
            set { base.SetPropertyValue<bool>("isAutoSolverExactL", value); }
        }

        public virtual bool isAutoSolverVerticalFirstChanged
        {
            get { return PropertyValue<bool>("isAutoSolverVerticalFirstChanged"); }
            set { base.SetPropertyValue<bool>("isAutoSolverVerticalFirstChanged", value); }
        }

        public virtual bool isAutoSolverHorizontalFirstChanged
        {
            get { return PropertyValue<bool>("isAutoSolverHorizontalFirstChanged"); }
            set { base.SetPropertyValue<bool>("isAutoSolverHorizontalFirstChanged", value); }
        }


        [RestorableProperty()]
        public virtual bool isExpanded
        {
            get { return PropertyValue<bool>("isExpanded"); }
            set { base.SetPropertyValue<bool>("isExpanded", value); }
        }

        [RestorableProperty(IsNested = true)]
        public CRevViewSelectorVM previewVm { get; set; }

        public RelayCommand refreshSettingsCmd { get; set; }

        public RelayCommand refreshBranchOffsetCmd { get; set; }

        public RelayCommand heightCmd { get; set; }

        /// <summary>
        /// While true, the useBranchOffsetForOnePipe and useExactL setters store their value
        /// without calling updateConfiguration.
        /// </summary>
        public bool connectionTypeChangingOngoing { get; set; }

        public List<SimpleItemVM> errorList { get; set; }

        /// <summary>
        /// Base elevation between dHValue and the alignment center offset: center =
        /// referenceElevation + dH, rounded to an int.
        /// </summary>
        public double referenceElevation { get; set; }

        /// <summary>
        /// When true, OnWindowLoaded disables the four alignment offset inputs, and dH and the
        /// center offset stop updating each other.
        /// </summary>
        public bool disableAlignment { get; set; }

        public virtual bool allowBranchOffset
        {
            get { return PropertyValue<bool>("allowBranchOffset"); }
            set { base.SetPropertyValue<bool>("allowBranchOffset", value); }
        }
        public virtual bool allowOnePipeBranchOffset
        {
            get { return PropertyValue<bool>("allowOnePipeBranchOffset"); }
            set { base.SetPropertyValue<bool>("allowOnePipeBranchOffset", value); }
        }
        public virtual bool useDxOffset
        {
            get { return PropertyValue<bool>("useDxOffset"); }
            set { base.SetPropertyValue<bool>("useDxOffset", value); }
        }
        public virtual string offsetText
        {
            get { return PropertyValue<string>("offsetText"); }
            set { base.SetPropertyValue<string>("offsetText", value); }
        }

        public RevitAPI.Common.DimensionData routeSize { get; set; }

        /// <summary>
        /// The setter calls updateConfiguration only when the value changes, but calls the
        /// connectionTypeChanged hook on every assignment, including the same value.
        /// </summary>
        [RestorableProperty()]
        public int connectionType
        {
            get
            {
                return PropertyValue<int>("connectionType");
            }
            set
            {
                if (value != this.connectionType)
                {
                    base.SetPropertyValue<int>("connectionType", value);
                    updateConfiguration(value);
                }
                connectionTypeChanged(value);
            }
        }
        
        /// <summary>
        /// Set to 2 or 1 by setAutoSolverSettings depending on whether the native settings are
        /// vertical first; a real change calls updateConfiguration.
        /// </summary>
        [RestorableProperty()]
        public int connectionToMainPipe
        {
            get
            {
                return PropertyValue<int>("connectionToMainPipe");
            }
            set
            {
                if (value != connectionToMainPipe)
                {
                    base.SetPropertyValue<int>("connectionToMainPipe", value);
                    updateConfiguration(value);
                }
            }
        }

        /// <summary>
        /// Builds a new CRevPipeType on each read from the current pipeTypes item. Returns null
        /// when nothing is selected, the id has no element in m_document, or the element is not an
        /// MEPCurveType.
        /// </summary>
        public BelviLix.CRevPipeType selectedCurveType
        {
            get
            {
                Autodesk.Revit.DB.MEPCurveType mepType = null;
                Autodesk.Revit.DB.Element element = null;
                if (pipeTypes.CurrentItem != null)
                {
                    SimpleItemVM itemVM = (SimpleItemVM)pipeTypes.CurrentItem;
                    element = m_document.GetElement(ElemId.Create(itemVM.Id));
                    if (element != null)
                    {
                        mepType = element as Autodesk.Revit.DB.MEPCurveType;
                        if (mepType != null)
                        {
                            System.GC.KeepAlive(this);
                            return new BelviLix.CRevPipeType(mepType);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A changed angle reconfigures and then clears branchOffsetChanged, which also covers the
        /// case where updateConfiguration returned early without calling resetFields.
        /// </summary>
        [RestorableProperty()]
        public int branchAngle
        {
            get
            {
                return PropertyValue<int>("branchAngle");
            }
            set
            {
                if (value != branchAngle)
                {
                    base.SetPropertyValue<int>("branchAngle", value);
                    updateConfiguration(value);
                    branchOffsetChanged = false;
                }
            }
        }

        /// <summary>
        /// Stored on every assignment, even the same value, so each assignment outside a connection
        /// type switch can raise confChanged. OnWindowLoaded forces it to false when
        /// allowOnePipeBranchOffset is off.
        /// </summary>
        [RestorableProperty()]
        public virtual bool useBranchOffsetForOnePipe
        {
            get
            {
                return PropertyValue<bool>("useBranchOffsetForOnePipe");
            }
            set
            {
                base.SetPropertyValue<bool>("useBranchOffsetForOnePipe", value);
                if (!connectionTypeChangingOngoing)
                {
                    updateConfiguration(value);
                }
            }
        }

        /// <summary>
        /// Same pattern as useBranchOffsetForOnePipe: stored each time, reconfiguring unless
        /// connectionTypeChangingOngoing is true.
        /// </summary>
        [RestorableProperty()]
        public virtual bool useExactL
        {
            get
            {
                return PropertyValue<bool>("useExactL");
            }
            set
            {
                base.SetPropertyValue<bool>("useExactL", value);
                if (!connectionTypeChangingOngoing)
                {
                    updateConfiguration(value);
                }
            }
        }
        /// <summary>
        /// Raised by updateConfiguration, before resetFields clears errors and highlight flags, so
        /// subscribers see the old state.
        /// </summary>
        public event EventHandler confChanged;
        /// <summary>
        /// Copies the delegate to a local first, so that a handler removed between the null check
        /// and the call cannot cause a null invocation; the other raise methods below follow the
        /// same pattern.
        /// </summary>
        protected void raise_confChanged(object sender, EventArgs e)
        {
            var handler = confChanged;
            if (!(handler == null))
            {
                handler(sender, e);
            }
        }

        public event EventHandler viewChanged;
        protected void raise_viewChanged(object sender, EventArgs e)
        {
            var handler = viewChanged;
            if (!(handler == null))
            {
                handler(sender, e);
            }
        }

        public event EventHandler pipeTypeChanged;
        protected void raise_pipeTypeChanged(object sender, EventArgs e)
        {
            var handler = pipeTypeChanged;
            if (!(handler == null))
            {
                handler(sender, e);
            }
        }

        public event EventHandler heightRequested;
        protected void raise_heightRequested(object sender, EventArgs e)
        {
            var handler = heightRequested;
            if (!(handler == null))
            {
                handler(sender, e);
            }
        }

        public event EventHandler alignmentRequested;
        protected void raise_alignmentRequested(object sender, EventArgs e)
        {
            var handler = alignmentRequested;
            if (!(handler == null))
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Sets HValue through SetValueInternal and then marks settingsChanged, so the value counts
        /// as a pending settings edit until refreshSettings runs.
        /// </summary>
        public void setHeight(double height_mm)
        {
            HValue.SetValueInternal(height_mm);
            settingsChanged = true;
        }

        /// <summary>
        /// Attaches the value handlers, sets validation ranges, syncs alignment and restores
        /// selections, then subscribes to list changes. The list handlers are added after the
        /// MoveCurrentTo calls, so restoring the saved pipe type and insulation does not reach
        /// onPipeTypeChanged or onInsulationTypeChanged.
        /// </summary>
        public override void OnWindowLoaded()
        {
            HValue.ValueChanged += onSettingsValueChanged;      //no lambda
            HValue.ValidationRule = new MinMaxValidationRule(-99999, 99999);
            LValue.ValueChanged += onSettingsValueChanged;      //no lambda
            LValue.ValidationRule = new MinMaxValidationRule(10, 500);
            DValue.ValueChanged += onSettingsValueChanged;      //no lambda
            DValue.ValidationRule = new MinMaxValidationRule(20, 500);
            dHValue.ValueChanged += onBranchOffsetChanged;
            dHValue.ValidationRule = new MinMaxValidationRule(
                -99999,
                99999);

            // Seeds the alignment from the stored dH. For example, referenceElevation 1000 and dH
            // 250.4 give 1250.4, which Convert.ToInt32 rounds to 1250, passed as an absolute edge
            // alignment.
            alignmentVm.SetEdgeAlignment(Convert.ToInt32(referenceElevation + dHValue.Value),
                 Welvidor.WPFAPI.ViewModels.Controls.AlignmentTarget.Absolute);
            alignmentVm.ShowRefreshButton = false;
            // Cleared here, after the alignment sync, so the dialog opens without the branch
            // offset marked as changed.
            branchOffsetChanged = false;

            if (disableAlignment)
            {
                alignmentVm.TopOffset.IsEnabled = false;
                alignmentVm.CenterOffset.IsEnabled = false;
                alignmentVm.BottomOffset.IsEnabled = false;
                alignmentVm.OffsetTolerance.IsEnabled = false;
            }
            // Only the label of the offset field changes here; the value is still dHValue.
            if (useDxOffset)
            {
                offsetText = "dX";
            }
            else
            {
                offsetText = "dH";
            }

            foreach (SimpleItemVM itemVM in this.pipeTypes) // Selects last used pipe type (=current upon opening dialog and selector just looking it up)
            {
                if (itemVM.Id == lastUsedPipeTypeId)
                {
                    pipeTypes.MoveCurrentTo(itemVM);
                    break;
                }
            }

            // Skipped when no insulation code is stored; if no Text1 matches, the current
            // insulation item stays as it is.
            if (!String.IsNullOrEmpty(selectedICode))
            {
                foreach (SimpleItemVM itemVM in this.insulationTypes)
                {
                    if (itemVM.Text1 == selectedICode)
                    {
                        insulationTypes.MoveCurrentTo(itemVM); // setter not invoked
                        break;
                    }
                }
            }
            // Goes through the useBranchOffsetForOnePipe setter, so it can call
            // updateConfiguration, which acts only when InUse is true.
            if (!allowOnePipeBranchOffset)
            {
                useBranchOffsetForOnePipe = false;
            }

            pipeTypes.CurrentChanged += onPipeTypeChanged;  //no lambda
            // Each Refresh rebuilds its view after the handler is attached.
            pipeTypes.Refresh();

            insulationTypes.CurrentChanged += onInsulationTypeChanged;  //no lambda
            insulationTypes.Refresh();

            sizingMethods.CurrentChanged += onSizingMethodChanged;  //no lambda
            sizingMethods.Refresh();

            base.OnWindowLoaded();
        }

        /// <summary>
        /// Saves the id of the chosen pipe type for the next OnWindowLoaded; with no valid
        /// selection, the previous lastUsedPipeTypeId is kept. It always lets the dialog close.
        /// </summary>
        public virtual bool ConfirmOnOK()
        {
            BelviLix.CRevPipeType chosenType = selectedCurveType;
            if (chosenType != null)
            {
                lastUsedPipeTypeId = ElemId.GetValue(chosenType.curveType.Id);
            }
            System.GC.KeepAlive(this);
            return true;
        }

        public virtual bool ConfirmOnCancel()
        {
            return true;
        }

        /// <summary>
        /// Copies route results from the native settings into the fields, scaling each value by
        /// 1000 to millimetres and rounding to one decimal. A field is overwritten and flagged only
        /// when it differs by more than 0.1: a native height of 2.34567 becomes 2345.7, and against
        /// an HValue of 2345.65 (difference 0.05) nothing changes.
        /// </summary>
        public virtual unsafe void setAutoSolverSettings(global::CRouteSettings* settings)
        {
            if ((RouteSettingsNative.isVerticalFirst(settings) != false) && (connectionToMainPipe != 2))
            {
                // This assignment can call updateConfiguration, and through it resetFields and
                // hideAutoSolverBorders, so the flag must be set after it or it would be cleared
                // at once.
                connectionToMainPipe = 2;
                isAutoSolverVerticalFirstChanged = true;
            }
            else if ((RouteSettingsNative.isVerticalFirst(settings) == false) && (connectionToMainPipe != 1))
            {
                connectionToMainPipe = 1;
                isAutoSolverHorizontalFirstChanged = true;
            }

            // The same compare-then-flag step follows for H, D, L and dH; isAutoSolverExactL and
            // the connection type flags are not touched here.
            double H = Math.Round(RouteSettingsNative.getHeight(settings) * 1000, 1);
            if ((Math.Abs(H - HValue.Value)) > 0.1)
            {
                HValue.Value = H;
                isAutoSolverChangedH = true;
            }
            double D = Math.Round(RouteSettingsNative.getDistance(settings) * 1000, 1);
            if ((Math.Abs(D - DValue.Value)) > 0.1)
            {
                DValue.Value = Math.Round(D, 1);
                isAutoSolverChangedD = true;
            }
            double L = Math.Round(RouteSettingsNative.getLength(settings) * 1000, 1);
            if ((Math.Abs(L - LValue.Value)) > 0.1)
            {
                LValue.Value = L;
                isAutoSolverChangedL = true;
            }
            double dh = Math.Round(RouteSettingsNative.getBranchOffset(settings) * 1000, 1);
            if ((Math.Abs(dh - dHValue.Value)) > 0.1)
            {
                dHValue.Value = dh;
                isAutoSolverChangedBranchOffset = true;
            }
        }

        /// <summary>
        /// Appends one entry whose Role holds the integer value of errorType. Every type is listed,
        /// but only fatalError sets hasErrors, and nothing here clears it again.
        /// </summary>
        public void addErrors(string error, CRevErrorType errorType)
        {
            SimpleItemVM itemVM = null;

            itemVM = new SimpleItemVM(error);
            itemVM.Role = (int)errorType;
            errorList.Add(itemVM);
            errors.Refresh();

            if (errorType == CRevErrorType.fatalError)
            {
                hasErrors = true;
            }
        }

        protected bool settingInitOngoing { get; set; }
        
        /// <summary>
        /// Called by the connectionType setter on every assignment; it is empty here, and derived
        /// types may override it.
        /// </summary>
        protected virtual void connectionTypeChanged(int newConnectionType)
        {
        }

        /// <summary>
        /// Raises heightRequested only while InUse is true; the height that comes back is expected
        /// through setHeight.
        /// </summary>
        protected void requestHeight(object dmy)
        {
            if (InUse == true)
            {
                raise_heightRequested(this, new EventArgs());
            }
        }

        /// <summary>
        /// Clears settingsChanged even when updateConfiguration returns early because
        /// settingInitOngoing is true, since resetFields leaves settingsChanged alone.
        /// </summary>
        protected void refreshSettings(object dmy)
        {
            if (InUse == true)
            {
                updateConfiguration(dmy);
                settingsChanged = false;
            }
        }

        /// <summary>
        /// Reconfigures for a dH edit and clears branchOffsetChanged, even if updateConfiguration
        /// skipped its work.
        /// </summary>
        protected void refreshBranchOffset(object dmy)
        {
            if (InUse == true)
            {
                updateConfiguration(dmy);
                branchOffsetChanged = false;
            }
        }

        /// <summary>
        /// Clears every auto solver highlight flag and infoText together, so no flag from an
        /// earlier solver run is left behind.
        /// </summary>
        protected void hideAutoSolverBorders() // member status reset
        {
            isAutoSolverChangedL = false;
            isAutoSolverChangedH = false;
            isAutoSolverChangedD = false;
            isAutoSolverConnType1Changed = false;
            isAutoSolverConnType2Changed = false;
            isAutoSolverConnType3Changed = false;
            isAutoSolverChangedBranchOffset = false;
            isAutoSolverExactL = false;
            isAutoSolverVerticalFirstChanged = false;
            isAutoSolverHorizontalFirstChanged = false;
            infoText = string.Empty;
        }

        /// <summary>
        /// Called after each confChanged, it clears highlights, errors (refreshing the errors
        /// view), hasErrors, the texts and branchOffsetChanged, but not settingsChanged.
        /// </summary>
        protected void resetFields() // member status reset
        {
            hideAutoSolverBorders();
            errorList.Clear();
            errors.Refresh();
            hasErrors = false;
            errorText = string.Empty;
            infoText = string.Empty;
            branchOffsetChanged = false;
        }

        protected void onSettingsValueChanged(object sender, EventArgs e)
        {
            settingsChanged = true;
        }

        /// <summary>
        /// Mirrors dH into the alignment center offset (referenceElevation 1000 and dH 250 give
        /// 1250) unless alignment is disabled.
        /// </summary>
        protected void onBranchOffsetChanged(object sender, EventArgs e) // if input changed then yellow
        {
            branchOffsetChanged = true; // always yellow (only orange with auto solver updates)
            if (!disableAlignment)
            {
                alignmentVm.CenterOffset.ValueRelativeToOffset = Convert.ToInt32(dHValue.Value + referenceElevation);
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The only place confChanged is raised. The event fires before resetFields, so handlers
        /// run with the old errors still present; nothing happens while settingInitOngoing is true
        /// or InUse is false.
        /// </summary>
        protected void updateConfiguration(object dmy)
        {
            if ((InUse == true) && (!settingInitOngoing))
            {
                raise_confChanged(this, new EventArgs());
                resetFields();
            }
        }

        /// <summary>
        /// Settings can be applied only when L, D and H all pass their validation ranges.
        /// </summary>
        protected bool canUpdateConfiguration(object dmy)
        {
            if (!LValue.IsValueValid)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (!DValue.IsValueValid)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (!HValue.IsValueValid)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applying dH needs valid dH, D and H values; L is not checked here.
        /// </summary>
        protected bool canUpdateBranchOffset(object dmy)
        {
            if (!dHValue.IsValueValid)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (!DValue.IsValueValid)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            if (!HValue.IsValueValid)
            {
                System.GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The inverse of onBranchOffsetChanged: dH = center offset - int(referenceElevation), so a
        /// center of 1250 with referenceElevation 1000 gives dH 250. It marks branchOffsetChanged
        /// and does nothing when alignment is disabled or InUse is false.
        /// </summary>
        protected void offsetUpdated() // top/center/bottom offset changes dH and causes yellow highlights
        {
            if (InUse)
            {
                if (!disableAlignment)
                {
                    branchOffsetChanged = true;
                    dHValue.SetValueInternal(alignmentVm.CenterOffset.ValueRelativeToOffset - Convert.ToInt32(referenceElevation));
                }
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Raises alignmentRequested only while InUse is true.
        /// </summary>
        protected void takeAlignment()
        {
            if (InUse == true)
            {
                raise_alignmentRequested(this, new EventArgs());
            }
        }

        /// <summary>
        /// Calls updateConfiguration with null, which raises confChanged and resets the fields
        /// under the same InUse and settingInitOngoing conditions.
        /// </summary>
        protected void updateToProject()
        {
            if (InUse == true)
            {
                updateConfiguration(null);
            }
        }

        /// <summary>
        /// previewVm is disposed only if it is non-null and implements IDisposable; the reference
        /// itself is kept after disposal.
        /// </summary>
        private void disposePreviewVm()
        {
            if ((object)previewVm != null)
            {
                IDisposable disposable = (object)previewVm as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Derived types can override this to release their own resources, calling this version to
        /// dispose previewVm.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposePreviewVm();
            }
        }

        /// <summary>
        /// Sealed, so every disposal goes through Dispose(true); SuppressFinalize follows because
        /// the managed cleanup has already run.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
