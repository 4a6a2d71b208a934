/*
 * Drives an installation toolbar shown beside Revit: it builds the tool panels, tracks the chosen
 * placement mode and face placement, moves the toolbar through a small state machine, and decides
 * when the finish button is enabled. Button clicks reach setPlacementMode, productSelectionChanged
 * and operationFinished through the panels' ButtonClicked delegates, and each change goes through
 * setState, which shows, hides and enables panels and then revalidates the property items. The
 * session outcome is left in result, and the interruptRevit callback, when set, is invoked after
 * such changes. The m_selfChange flag, raised around changes made from code, keeps setters from
 * rerunning mode logic or interrupting Revit. Last used modes are kept in static fields so they
 * outlive a single toolbar instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.Install;
using Welvidor.BelviLix.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.WPFAPI.Utils;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevInstallToolbarVM : WindowVM, IRevToolPanelsSource, IEnterLeaveHandler
    {
        #region Members.
        /// <summary>
        /// Generated once when the type is first used, in the static constructor, so every instance
        /// in the process shares the same identifier.
        /// </summary>
        public static string vmId;
        /// <summary>
        /// While true, the placementMode setter skips setPlacementMode, and operationFinished and
        /// faceplacementSelected skip the interruptRevit call; code that raises it must put it back
        /// afterwards.
        /// </summary>
        protected bool m_selfChange;
        /// <summary>
        /// Backing list for the property groups; propertyGroupsItems hands out this list itself, so
        /// callers such as setAttachedProductProperties insert into it directly.
        /// </summary>
        private List<CRevToolbarPropertyGroupVM> m_propertyGroupsItems;
        /// <summary>
        /// Backing list for the property items; after changing it, propertyItems.Refresh() is
        /// called so the view shows the change, as insertProperty and setAttachedProductProperties
        /// do.
        /// </summary>
        private List<CRevToolbarSimplePropertyItemVM> m_propertyItems;
        /// <summary>
        /// Static, so any entries are shared by every toolbar instance in the process.
        /// </summary>
        private static readonly Dictionary<string, List<CRevToolbarPropertyGroupVM>> sm_propertyGroupCache;
        /// <summary>
        /// Last placement mode used with the component panel; written in OnWindowClosed and kept
        /// static so it survives the toolbar instance.
        /// </summary>
        private static CRevPlacementMode sm_previousModeForComponents;
        /// <summary>
        /// Last mode used when the panel is neither the component panel nor a face-based toolbar.
        /// </summary>
        private static CRevPlacementMode sm_previousModeForTerminals;
        /// <summary>
        /// This mode and the face placement below are saved together when face-based placement
        /// buttons are allowed.
        /// </summary>
        private static CRevPlacementMode sm_previousFaceBasedPlacementMode;
        private static CRevFacePlacement sm_previousFacePlacement;
        /// <summary>
        /// One-shot delay used by expandWindowOnStart; each call creates a new timer after stopping
        /// any running one.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;
        #endregion Members.

        #region Construction & Destruction.
        /// <summary>
        /// Process-wide defaults: Smart for components, Free for the other toolbars and for
        /// face-based mode, and VerticalFace as face placement.
        /// </summary>
        static CRevInstallToolbarVM()
        {
            vmId = Guid.NewGuid().ToString();
            sm_propertyGroupCache = new Dictionary<string, List<CRevToolbarPropertyGroupVM>>();
            sm_previousModeForComponents = CRevPlacementMode.Smart;
            sm_previousModeForTerminals = CRevPlacementMode.Free;
            sm_previousFaceBasedPlacementMode = CRevPlacementMode.Free;
            sm_previousFacePlacement = CRevFacePlacement.VerticalFace;
        }

        public CRevInstallToolbarVM()
        {
            // The initial placementMode assignment below must not reach setPlacementMode, which
            // works on panels that do not exist yet.
            m_selfChange = true;
            isEnabled = true;
            pinProperties = false;
            placementMode = CRevPlacementMode.Undefined;
            // faceplacementSelected still runs for this assignment, but it returns at once because
            // placementModePanel is still null.
            facePlacement = CRevFacePlacement.Undefined;
            result = CRevInstallationResult.Undefined;
            // Each array options VM reports validation changes back through onValidateOptions,
            // which drives the finish button while an array is being created.
            arrayByPathVM = new CRevToolbarArrayByPathVM(
                CRevString.localStr(63566, "Invalid value"),
                new Action<bool>(onValidateOptions));
            arrayByAreaVM = new CRevToolbarArrayByAreaVM(
                CRevString.localStr(63566, "Invalid value"),
                new Action<bool>(onValidateOptions));
            arrayByGridVM = new CRevToolbarArrayByGridVM(
                CRevString.localStr(63566, "Invalid value"),
                new Action<bool>(onValidateOptions));

            Action<object> upacDlg = new Action<object>(updateArrayLayoutCommandExecute);
            Predicate<object> upacCanDlg = new Predicate<object>(canUpdateArrayLayoutExecute);
            // Only the layout command gets a can-execute predicate; the orientation command has
            // none and checks the same guard inside its execute method.
            updateArrayLayoutCommand = new RelayCommand(upacDlg, upacCanDlg);

            Action<object> upcDlg = new Action<object>(updateLayoutOrientationCommandExecute);
            updateLayoutOrientationCommand = new RelayCommand(upcDlg);

            Action<object> upfDlg = new Action<object>(updateFreePlacementModeCommandExecute);
            updateFreePlacementModeCommand = new RelayCommand(upfDlg);

            m_selfChange = false;
        }
        #endregion Construction & Destruction.

        #region Properties without notification.
        /// <summary>
        /// Set by initRibbon; receives the panel offsets in operationFinished and tells
        /// enableOffsetPanelControls whether a connection offset is available.
        /// </summary>
        public IRevInstallationOffsetOptions offsetOptions { get; set; }
        #endregion Properties without notification.

        #region Properties with notification.

        public CRevPlacementMode placementMode 
        { 
            get
            {
                return (PropertyValue<CRevPlacementMode>("placementMode"));
            }
            // setPlacementMode runs before the new value is stored, so inside it placementMode
            // still holds the old mode and comparing it with the action tells whether the mode
            // really changed. Example: going from Free to ArrayDrawLine selects the path options,
            // enters CreatingArray and interrupts Revit; clicking Free while already Free only
            // enters PlacingGenericElement.
            set 
            {
                if (m_selfChange == false)
                {
                    setPlacementMode((int)value);
                }

                // Free modes are also remembered in currentFreePlacementMode, which
                // updateFreePlacementModeCommand restores later.
                if (value == CRevPlacementMode.Free || value == CRevPlacementMode.FreeVerticalRotation)
                {
                    currentFreePlacementMode = value;
                }

                SetPropertyValue<CRevPlacementMode>("placementMode", value);
            }
        }

        public CRevFacePlacement facePlacement
        {
            get
            {
                return PropertyValue<CRevFacePlacement>("facePlacement");
            }
            // faceplacementSelected runs before the value is stored, so it can compare the new
            // face placement with the old one.
            set 
            {
                faceplacementSelected(value);

                SetPropertyValue<CRevFacePlacement>("facePlacement", value);
            }
        }

        /// <summary>
        /// Virtual so a derived toolbar can override it.
        /// </summary>
        public virtual CRevPlacementMode currentFreePlacementMode
        { 
            get
            {
                return PropertyValue<CRevPlacementMode>("currentFreePlacementMode");
            }
            set
            {
                SetPropertyValue<CRevPlacementMode>("currentFreePlacementMode", value);
            }
        }

        /// <summary>
        /// Read by initRibbon, OnWindowClosed and enableOffsetPanelControls; in
        /// enableOffsetPanelControls this flag takes precedence over isVerticalRotationAllowed.
        /// </summary>
        public bool isFaceBasedPlacementButtonsAllowed { get; set; }
        public bool isVerticalRotationAllowed { get; set; }

        /// <summary>
        /// Outcome of the session: set by operationFinished and productSelectionChanged, and turned
        /// into Exit in OnWindowClosed unless it is SelectProduct or CreateSimilar.
        /// </summary>
        public CRevInstallationResult result { get; set; }

        /// <summary>
        /// Set by setState; setPlacementMode and operationFinished read it to pick the next state.
        /// </summary>
        public CRevToolbarState toolbarState { get; set; }

	    public RelayCommand updateArrayLayoutCommand { get; set; }
        public RelayCommand updateLayoutOrientationCommand { get; set; }
        public RelayCommand updateFreePlacementModeCommand { get; set; }

        public virtual double windowMaxHeight
        {
            get { return PropertyValue<double>("windowMaxHeight"); }
            set { SetPropertyValue<double>("windowMaxHeight", value); }
        }

        public bool windowExpanded
        {
            get { return PropertyValue<bool>("windowExpanded"); }
            // Pinned properties override any request to collapse, so OnLeave cannot shrink a
            // pinned toolbar; the value is written only when it differs, avoiding a redundant
            // change notification.
            set
            {
                if (pinProperties == true)
                {
                    // If properties are pinned then toolbar must stay expanded.
                    value = true;
                }

                if (windowExpanded != value)
                {
                    SetPropertyValue<bool>("windowExpanded", value);
                }
            }
        }

        public bool arrayInstallationOngoing
        {
            get { return PropertyValue<bool>("arrayInstallationOngoing"); }
            // Keeps the array options panel visible exactly while array installation is in
            // progress; setState sets this flag in each of its branches.
            set 
            { 
                SetPropertyValue<bool>("arrayInstallationOngoing", value);

                if (arrayOptionsVM != null)
                {
                    arrayOptionsVM.IsVisible = value;
                }
            }
        }

        public virtual bool isEnabled
        {
            get { return PropertyValue<bool>("isEnabled"); }
            set { SetPropertyValue<bool>("isEnabled", value); }
        }

        /// <summary>
        /// Toolbar picks this value to detect if "Cancel" toolbar button has been clicked or toolbar has been
        /// closed from 'X' which is use for to close whole application.
        /// </summary>
        public virtual bool closedFromXButton
        {
            get { return PropertyValue<bool>("closedFromXButton"); }
            set { SetPropertyValue<bool>("closedFromXButton", value); }
        }

        public virtual bool isElectricalDevice
        {
            get { return PropertyValue<bool>("isElectricalDevice"); }
            set {SetPropertyValue<bool>("isElectricalDevice", value); }
        }

        public virtual bool isAdjustableSuspension
        {
            get { return PropertyValue<bool>("isAdjustableSuspension"); }
            set { SetPropertyValue<bool>("isAdjustableSuspension", value); }
        }

        public virtual int productDisciplineId
        {
            get { return PropertyValue<int>("productDisciplineId"); }
            set { SetPropertyValue<int>("productDisciplineId", value); }
        }

        /// <summary>
        /// Restorable, so a pinned state carries over; when true, windowExpanded is forced to true
        /// and expandWindowOnStart expands the window after loading.
        /// </summary>
        [RestorablePropertyAttribute]
        public virtual bool pinProperties
        {
            get { return PropertyValue<bool>("pinProperties"); }
            set { SetPropertyValue<bool>("pinProperties", value); }
        }

        /// <summary>
        /// Nested restorable, so its own restorable properties are restored with the toolbar.
        /// initRibbon leaves it null for component toolbars without angled installation, hence the
        /// null checks around it.
        /// </summary>
        [RestorablePropertyAttribute(IsNested = true)]
        public virtual CRevToolbarPanelOffsetVM offsetPanel
        {
            get { return PropertyValue<CRevToolbarPanelOffsetVM>("offsetPanel"); }
            set { SetPropertyValue<CRevToolbarPanelOffsetVM>("offsetPanel", value); }
        }

        /// <summary>
        /// initRibbon creates it for every toolbar, even when it is not added to ToolPanels, so
        /// setState can enable and disable it without a null check.
        /// </summary>
        public virtual CRevToolbarPanelVM facePlacementPanel
        {
            get { return PropertyValue<CRevToolbarPanelVM>("facePlacementPanel"); }
            set { SetPropertyValue<CRevToolbarPanelVM>("facePlacementPanel", value); }
        }

        public virtual CRevToolbarPanelVM placementModePanel
        {
            get { return PropertyValue<CRevToolbarPanelVM>("placementModePanel"); }
            set { SetPropertyValue<CRevToolbarPanelVM>("placementModePanel", value); }
        }

        public virtual CRevToolbarPanelProductSelectionVM productSelectionPanel
        {
            get { return PropertyValue<CRevToolbarPanelProductSelectionVM>("productSelectionPanel"); }
            set { SetPropertyValue<CRevToolbarPanelProductSelectionVM>("productSelectionPanel", value); }
        }

        public virtual CRevToolbarPanelFinishVM finishPanel
        {
            get { return PropertyValue<CRevToolbarPanelFinishVM>("finishPanel"); }
            set { SetPropertyValue<CRevToolbarPanelFinishVM>("finishPanel", value); }
        }

        /// <summary>
        /// Built by initRibbon from its panel list; the list order is the order of the panels.
        /// </summary>
        public virtual ListCollectionView ToolPanels
        {
            get { return PropertyValue<ListCollectionView>("ToolPanels"); }
            set { SetPropertyValue<ListCollectionView>("ToolPanels", value); }
        }

        public virtual ListCollectionView propertyGroups
        {
            get { return PropertyValue<ListCollectionView>("propertyGroups"); }
            set { SetPropertyValue<ListCollectionView>("propertyGroups", value); }
        }

        public virtual ListCollectionView propertyItems
        {
            get { return PropertyValue<ListCollectionView>("propertyItems"); }
            set { SetPropertyValue<ListCollectionView>("propertyItems", value); }
        }

        /// <summary>
        /// setState hides properties in the array states; the radiator preview follows this flag
        /// only when it is meant to be shown.
        /// </summary>
        public bool propertiesVisible
        {
            get { return PropertyValue<bool>("propertiesVisible"); }
            set 
            { 
                SetPropertyValue<bool>("propertiesVisible", value);

                if (radiatorConnVM != null && radiatorConnVM.showRadiatorPreview == true)
                {
                    radiatorConnVM.isVisible = value;
                }
            }
        }

        public virtual CRevToolbarRadiatorConnLocVM radiatorConnVM
        {
            get { return PropertyValue<CRevToolbarRadiatorConnLocVM>("radiatorConnVM"); }
            set { SetPropertyValue<CRevToolbarRadiatorConnLocVM>("radiatorConnVM", value); }
        }

        public virtual CRevToolbarArrayBaseVM arrayOptionsVM
        {
            get { return PropertyValue<CRevToolbarArrayBaseVM>("arrayOptionsVM"); }
            set { SetPropertyValue<CRevToolbarArrayBaseVM>("arrayOptionsVM", value); }
        }

        /// <summary>
        /// The three array option VMs are created once in the constructor and restored with the
        /// state; arrayOptionsVM points at one of them depending on the placement mode.
        /// </summary>
        [RestorablePropertyAttribute]
        public CRevToolbarArrayByPathVM arrayByPathVM { get; set; }

        [RestorablePropertyAttribute]
        public CRevToolbarArrayByAreaVM arrayByAreaVM { get; set; }

        [RestorablePropertyAttribute]
        public CRevToolbarArrayByGridVM arrayByGridVM { get; set; }

        #endregion Properties with notification.

        #region Properties without notification.
        /// <summary>
        /// Optional callback; it receives true after mode, face, result or layout changes, false
        /// when the pointer leaves the toolbar, and closedFromXButton when the window closes.
        /// </summary>
        public Action<bool> interruptRevit { get; set; }
        #endregion Properties without notification.

        #region Methods.

        public string propertiesId { get; set; }

        /// <summary>
        /// Returns the backing list itself rather than a copy, so changes through it also need
        /// propertyItems or group views refreshed by the caller.
        /// </summary>
        public List<CRevToolbarPropertyGroupVM> propertyGroupsItems
        {
            get { return m_propertyGroupsItems; }
        }

        /// <summary>
        /// Finishes the toolbar from code; raising m_selfChange suppresses the interrupt that
        /// operationFinished would otherwise send.
        /// </summary>
        public void finishInstallation(CRevInstallationResult result)
        {
            m_selfChange = true;

            operationFinished((int)result);

            m_selfChange = false;
        }

        /// <summary>
        /// Delegates are not part of the restored state, so the validation callbacks are wired
        /// again after the base restore. arrayOptionsVM is then chosen from the restored mode with
        /// the same mapping as setPlacementMode: line modes use the path VM, ArrayCeiling the grid
        /// VM, and every other mode, array or not, the area VM.
        /// </summary>
        public override void ApplyRestorableState(VMState state, string restorableVersion)
        {
            base.ApplyRestorableState(state, restorableVersion);

            // Restore event handling for method delegates.
            ((CRevToolbarArrayBaseVM)arrayByPathVM).UpdateValidationResult = new Action<bool>(onValidateOptions);
            ((CRevToolbarArrayBaseVM)arrayByAreaVM).UpdateValidationResult = new Action<bool>(onValidateOptions);
            ((CRevToolbarArrayBaseVM)arrayByGridVM).UpdateValidationResult = new Action<bool>(onValidateOptions);

            if (placementMode == CRevPlacementMode.ArrayDrawLine || placementMode == CRevPlacementMode.ArrayPickLine)
            {
                arrayOptionsVM = arrayByPathVM;
            }
            else if (placementMode == CRevPlacementMode.ArrayCeiling)
            {
                arrayOptionsVM = arrayByGridVM;
            }
            else
            {
                arrayOptionsVM = arrayByAreaVM;
            }
        }

        /// <summary>
        /// Expansion is scheduled before the base handling; it happens on a later timer tick and
        /// only when properties are pinned.
        /// </summary>
        public override void OnWindowLoaded()
        {
            expandWindowOnStart();

            base.OnWindowLoaded();
        }

        /// <summary>
        /// Saves the final mode in the static slot matching the kind of toolbar, checked in order:
        /// component panel, then face-based toolbar, then the rest. The component test compares
        /// exact types, so a subclass of the component panel falls through to the other cases.
        /// </summary>
        public override void OnWindowClosed(bool result)
        {
            base.OnWindowClosed(result);

            if (placementModePanel.GetType() == typeof(CRevToolbarPanelComponentVM))
            {
                sm_previousModeForComponents = placementMode;
            }
            else if (isFaceBasedPlacementButtonsAllowed == true)
            {
                sm_previousFacePlacement = facePlacement;
                sm_previousFaceBasedPlacementMode = placementMode;
            }
            else
            {
                sm_previousModeForTerminals = placementMode;
            }

            // SelectProduct and CreateSimilar keep their result; any other result, including
            // Undefined, becomes Exit, and the callback is told whether the X button closed the
            // window.
            if (this.result != CRevInstallationResult.SelectProduct && this.result != CRevInstallationResult.CreateSimilar)
            {
                this.result = CRevInstallationResult.Exit;

                if (interruptRevit != null)
                {
                    interruptRevit(closedFromXButton);
                }
            }
        }

        /// <summary>
        /// Works on the VM passed in, not on this; any other object type is ignored. Collapsing is
        /// overridden by pinProperties in the windowExpanded setter.
        /// </summary>
        public virtual void OnLeave(Object obj)
        {
            CRevInstallToolbarVM ctrlVM = obj as CRevInstallToolbarVM;
            if (ctrlVM != null)
            {
                ctrlVM.windowExpanded = false;

                if (ctrlVM.interruptRevit != null)
                {
                    ctrlVM.interruptRevit(false);
                }
            }
        }

        /// <summary>
        /// Expands the passed toolbar VM; objects of other types are ignored.
        /// </summary>
        public virtual void OnEnter(Object obj)
        {
            CRevInstallToolbarVM ctrlVM = obj as CRevInstallToolbarVM;
            if (ctrlVM != null)
            {
                ctrlVM.windowExpanded = true;
            }
        }

        /// <summary>
        /// Returns false only for a disabled toolbar VM; anything else, including an object of
        /// another type, allows the close.
        /// </summary>
        public bool onWindowClosing(Object obj)
        {
            // Prevent change of active window from revit to toolbar.
            CRevInstallToolbarVM ctrlVM = obj as CRevInstallToolbarVM;
            if (ctrlVM != null)
            {
                if (ctrlVM.isEnabled == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the shown property items. A valid simple property item never reaches the
        /// system-type handling below; among those only items holding exactly a
        /// CRevProductDirectionProperty are enabled and marked as model properties rather than
        /// UI-only.
        /// </summary>
        public void enableProperties()
        {
            CRevToolbarSimplePropertyItemVM item = null;
            CRevToolbarSystemTypeItemVM systemTypeItem = null;
            bool isSystemTypeItemSet = false;

            foreach (VMBase vm in propertyItems)
            {
                item = vm as CRevToolbarSimplePropertyItemVM;
                if (item != null)
                {
                    if (item.property != null && item.isValid == true)
                    {
                        if (item.property.GetType() == typeof(CRevProductDirectionProperty))
                        {
                            item.IsEnabled = true;
                            item.property.isUIPropertyOnly = false;
                        }
                        continue;
                    }
                }

                // The first system type item is always configured; later ones only in SmartCollar
                // mode. EndOfDuct, SideOfDuct and SmartCollar disable the system type and its
                // related system item, and SmartCollar also sets ignoreSystemSet; all other modes
                // enable both and clear that flag.
                if (vm.GetType() == typeof(CRevToolbarSystemTypeItemVM))
                {
                    if (isSystemTypeItemSet == false || placementMode == CRevPlacementMode.SmartCollar)
                    {
                        systemTypeItem = vm as CRevToolbarSystemTypeItemVM;

                        if (placementMode == CRevPlacementMode.EndOfDuct || placementMode == CRevPlacementMode.SideOfDuct ||
                            placementMode == CRevPlacementMode.SmartCollar)
                        {
                            // System is always 'EndOfDucting' or 'SideOfDucting' when those modes are in use.
                            systemTypeItem.IsEnabled = false;
                            systemTypeItem.relatedSystemItem.IsEnabled = false;
                            if (placementMode == CRevPlacementMode.SmartCollar)
                            {
                                systemTypeItem.relatedSystemItem.systemProperty.ignoreSystemSet = true;
                            }
                        }
                        else
                        {
                            systemTypeItem.IsEnabled = true;
                            systemTypeItem.relatedSystemItem.IsEnabled = true;
                            systemTypeItem.relatedSystemItem.systemProperty.ignoreSystemSet = false;
                        }

                        isSystemTypeItemSet = true;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the UI values into the property manager: each simple property item is
        /// synchronised to its model, then the offsets are filled in.
        /// </summary>
        public void fetchPropertiesValue(CRevProductPropertyManager propManager)
        {
            foreach (VMBase vm in propertyItems)
            {
                CRevToolbarSimplePropertyItemVM propItem = vm as CRevToolbarSimplePropertyItemVM;
                if (propItem == null)
                {
                    continue;
                }

                // Prevent change notifications because selection is not allowed to change from here.
                propItem.synchToModel();
            }

            // double.MinValue marks a value as not given, so all three are reset on every call
            // before any valid value overwrites them.
            propManager.givenOffset = double.MinValue;
            propManager.givenFaceOffset = double.MinValue;
            propManager.givenCollarLength = double.MinValue;

            // Offsets are taken only when both installation and face offsets are valid. In
            // EndOfDuct and SideOfDuct the plain offsets are skipped, but a valid collar length
            // still sets givenOffset together with givenCollarLength.
            if (offsetPanel != null && offsetPanel.offsetInstallation.IsValueValid && offsetPanel.offsetFace.IsValueValid)
            {
                if (placementMode != CRevPlacementMode.EndOfDuct && placementMode != CRevPlacementMode.SideOfDuct)
                {
                    propManager.givenOffset = offsetPanel.offsetInstallation.ValueRelativeToOffset;
                    propManager.givenFaceOffset = offsetPanel.offsetFace.Value;
                }

                // Collar length is fetched from a different location for connected objects.
                if ((offsetPanel.collarLength != null) && offsetPanel.collarLength.IsValueValid)
                {
                    propManager.givenOffset = offsetPanel.offsetInstallation.ValueRelativeToOffset;
                    propManager.givenCollarLength = offsetPanel.collarLength.Value;
                }
            }
        }

        /// <summary>
        /// An index at or past the end appends, so inserting at 10 into a 3-item list adds at
        /// position 3; a negative index makes List.Insert throw.
        /// </summary>
        public void insertProperty(CRevToolbarSimplePropertyItemVM item, int index)
        {
            if (index < m_propertyItems.Count)
            {
                m_propertyItems.Insert(index, item);
            }
            else
            {
                m_propertyItems.Add(item);
            }
            propertyItems.Refresh();
        }

        /// <summary>
        /// Callback of the array options VMs and the offset panel. During array installation the
        /// finish button follows the current array options' ValidationResult rather than the passed
        /// flag; otherwise the property items are revalidated.
        /// </summary>
        public void onValidateOptions(bool validationResult)
        {
            if (arrayInstallationOngoing)
            {
                if (arrayOptionsVM.ValidationResult == true)
                {
                    finishPanel.finishEnabled = true;
                }
                else
                {
                    finishPanel.finishEnabled = false;
                }
            }
            else
            {
                validateProperties();
            }
        }

        /// <summary>
        /// The first item is only a starting point, since onValidated checks every item anyway;
        /// with no items nothing is recalculated and finishEnabled keeps its value.
        /// </summary>
        public void validateProperties()
        {
            if (m_propertyItems != null && m_propertyItems.Count != 0)
            {
                onValidated(m_propertyItems[0]);
            }
        }

        /// <summary>
        /// Does nothing during array installation, where onValidateOptions sets finishEnabled.
        /// Otherwise finish is enabled only when the offset panel, if any, the given item and every
        /// property item are valid; the first failure disables it and returns.
        /// </summary>
        public void onValidated(CRevToolbarSimplePropertyItemVM item)
        {
            if (arrayInstallationOngoing == false)
            {
                // Check connection properties are valid.
                if (offsetPanel != null && offsetPanel.validationResult == false)
                {
                    finishPanel.finishEnabled = false;
                    return;
                }

                // Check toggle button type of properties are valid.
                if (item.isValid == false)
                {
                    finishPanel.finishEnabled = false;
                    return;
                }

                // Check text input fields are valid.
                foreach (CRevToolbarSimplePropertyItemVM pItem in m_propertyItems)
                {
                    if (pItem.isValid == false)
                    {
                        finishPanel.finishEnabled = false;
                        return;
                    }
                }

                finishPanel.finishEnabled = true;
            }
        }

        /// <summary>
        /// Reuses the first group whose exact type is the attached product group, so a subclass
        /// would not match. A new group goes to the front of the groups and its items to the front
        /// of the property items in their own order: items a and b become positions 0 and 1. An
        /// existing group is only refreshed with the new provider, leaving both lists as they are.
        /// </summary>
        public void setAttachedProductProperties(Document document, IRevAttachedProductInfoProvider infoProvider)
        {
            CRevToolbarAttachedProductGroupVM attachedProductGroup = null;

            // Check if an existing group can be reused.
            foreach (CRevToolbarPropertyGroupVM group in propertyGroupsItems)
            {
                // Check for the default attached product group.
                if (group.GetType() == typeof(CRevToolbarAttachedProductGroupVM))
                {
                    attachedProductGroup = group as CRevToolbarAttachedProductGroupVM;
                    break;
                }
            }

            // Either create completely a new 'CRevToolbarAttachedProductGroupVM' or reforge existing one 
            // with given 'infoProvider' and insert it in the correct order.
            if (attachedProductGroup == null)
            {
                attachedProductGroup = new CRevToolbarAttachedProductGroupVM(document, infoProvider);
                propertyGroupsItems.Insert(0, attachedProductGroup);

                // Attached product group items to property items.
                for (int i = 0; i < attachedProductGroup.items.Count; i++)
                {
                    m_propertyItems.Insert(i, attachedProductGroup.items[i]);
                }
            }
            else
            {
                attachedProductGroup.setAttachedProducts(infoProvider);
            }

            // This really need to be done in order to refresh the attached product items.
            propertyItems.Refresh();
        }

        /// <summary>
        /// Handler for placement mode buttons, also reached from the placementMode setter before
        /// the new value is stored, so placementMode is the old mode throughout this method.
        /// </summary>
        public void setPlacementMode(int action)
        {
            // A different array mode picks the matching options VM and enters CreatingArray.
            // Clicking the current array mode again moves CreatingArray to
            // CreatingArrayWithProduct, leaves CreatingArrayWithProduct as it is, and from any
            // other state goes back to CreatingArray.
            if (isArrayPlacementMode((CRevPlacementMode)action) == true)
            {
                if ((int)placementMode != action)
                {
                    // Check that correct options panel is available.
                    if (action == (int)CRevPlacementMode.ArrayDrawLine || action == (int)CRevPlacementMode.ArrayPickLine)
                    {
                        arrayOptionsVM = arrayByPathVM;
                    }
                    else if (action == (int)CRevPlacementMode.ArrayCeiling)
                    {
                        arrayOptionsVM = arrayByGridVM;
                    }
                    else 
                    {
                        arrayOptionsVM = arrayByAreaVM;
                        // Of the modes sharing the area options, only ArrayDefineArea may show the
                        // direction option.
                        arrayByAreaVM.CanShowDirection = (action == (int)CRevPlacementMode.ArrayDefineArea);
                    }

                    setState(CRevToolbarState.CreatingArray);
                }
                else
                {
                    if (toolbarState == CRevToolbarState.CreatingArray)
                    {
                        setState(CRevToolbarState.CreatingArrayWithProduct);
                    }
                    else
                    {
                        if (toolbarState != CRevToolbarState.CreatingArrayWithProduct)
                        {
                            // When array mode is toggled toolbar state must be set again to what it was.
                            setState(CRevToolbarState.CreatingArray);
                        }
                    }
                }
            }
            else
            {
                // A new non-array mode chooses the state by mode: connection modes, sized modes,
                // or plain property editing. Repeating the current mode starts placing the
                // element.
                if ((int)placementMode != action)
                {
                    switch ((CRevPlacementMode)action)
                    {
                        case CRevPlacementMode.EndOfDuct:
                        case CRevPlacementMode.SideOfDuct:
                            setState(CRevToolbarState.CreatingOnConnection);
                            break;

                        case CRevPlacementMode.Continuous:
                        case CRevPlacementMode.Auto:
                        case CRevPlacementMode.Smart:
                        case CRevPlacementMode.SelectedSize:
                            setState(CRevToolbarState.CreatingByBelviLixSize);
                            break;

                        default:
                            setState(CRevToolbarState.ModifyingProperties);
                            break;
                    }
                }
                else
                {
                    setState(CRevToolbarState.PlacingGenericElement);
                }
            }
            
            // Offset controls are set for the requested mode while placementMode still holds the
            // previous one, which enableOffsetPanelControls uses to detect leaving SmartCollar.
            enableOffsetPanelControls((CRevPlacementMode)action, facePlacement);

            // Revit is interrupted only on a real mode change, not when the current mode is
            // clicked again.
            if ((int)placementMode != action && interruptRevit != null)
            {
                interruptRevit(true);
            }
        }

        /// <summary>
        /// Enters property-setting mode without running setPlacementMode or interrupting Revit;
        /// Free is also stored as currentFreePlacementMode, and pinning keeps the window expanded.
        /// </summary>
        public void initSetPropertiesMode()
        {
            m_selfChange = true;

            placementMode = CRevPlacementMode.Free;
            pinProperties = true;

            m_selfChange = false;
        }
        #endregion Methods.

        #region Timer events.

        /// <summary>
        /// Only pinned toolbars expand on start. The 50 ms delay (50 times TicksPerMillisecond)
        /// lets the dockable dialog finish creating before the window is expanded; a still running
        /// timer is stopped first.
        /// </summary>
        protected void expandWindowOnStart()
        {
            if (pinProperties == true)
            {
                if (timer != null && timer.IsEnabled == true)
                {
                    timer.Stop();
                }

                // Wait after DockableDialog created before expanding the window.
                timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = new TimeSpan(50 * TimeSpan.TicksPerMillisecond);
                timer.Tick += new EventHandler(onExpandWindowTimerTick);
                timer.Start();
            }
        }

        /// <summary>
        /// Unsubscribes this handler so expansion happens once per timer; removing a newly built
        /// delegate works because delegates to the same method and target compare equal.
        /// </summary>
        protected void onExpandWindowTimerTick(object sender, EventArgs e)
        {
            timer.Tick -= new EventHandler(onExpandWindowTimerTick);
            windowExpanded = true;
        }

        #endregion Timer events.

        #region Methods for array installation.

        /// <summary>
        /// Layout updates are allowed only while the finish panel is shown, a product is being
        /// placed and finish is enabled; any failing test returns false.
        /// </summary>
        protected bool canUpdateArrayLayoutExecute(object dmy)
        {
            if (finishPanel.IsVisible == false)
            {
                return false;
            }

            if (productSelectionPanel.productPlacementOngoing == false)
            {
                return false;
            }

            if (finishPanel.IsVisible == true && finishPanel.finishEnabled == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flags the current array options to rebuild their layout, then interrupts Revit when a
        /// callback is set.
        /// </summary>
        protected void updateArrayLayoutCommandExecute(object param)
        {
            arrayOptionsVM.UpdateLayout = true;

            if (interruptRevit != null)
            {
                interruptRevit(true);
            }
        }

        /// <summary>
        /// Its command has no can-execute predicate, so the same guard is checked here before the
        /// layout update.
        /// </summary>
        protected void updateLayoutOrientationCommandExecute(object param)
        {
            if (canUpdateArrayLayoutExecute(null) == false)
            {
                return;
            }

            arrayOptionsVM.UpdateLayout = true;

            if (interruptRevit != null)
            {
                interruptRevit(true);
            }
        }

        /// <summary>
        /// Goes through the placementMode setter, so when m_selfChange is false setPlacementMode
        /// runs and may interrupt Revit.
        /// </summary>
        protected void updateFreePlacementModeCommandExecute(object param)
        {
            placementMode = currentFreePlacementMode;
        }

        #endregion Methods for array installation.

        #region Private methods.

        /// <summary>
        /// Refreshes every system item's list. When a list holds exactly two entries and one of
        /// them is the new system, the entry at index 1 is selected.
        /// </summary>
        protected void addNewSystem(CRevSystemItemVM newSystem)
        {
            // Refresh combo box content and make sure new created system will be selected if not already.
            CRevToolbarSystemItemVM systemItem = null;

            foreach (CRevToolbarSimplePropertyItemVM item in m_propertyItems)
            {
                // Every command contains one system item.
                if (item.GetType() == typeof(CRevToolbarSystemItemVM))
                {
                    systemItem = item as CRevToolbarSystemItemVM;
                    systemItem.listItems.Refresh();

                    if (systemItem.listItems.Count == 2 && systemItem.listItems.Contains(newSystem) == true)
                    {
                        systemItem.selectedSystem = systemItem.listItems.GetItemAt(1) as CRevSystemItemVM;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the mode panel is the placement mode panel, so component toolbars
        /// are skipped. VerticalFace with a face placement panel disables the array and grid
        /// buttons; any other case enables them.
        /// </summary>
        protected void faceplacementSelected(CRevFacePlacement fp)
        {
            CRevToolbarPanelPlacementModeVM placementPanel = null;

            placementPanel = placementModePanel as CRevToolbarPanelPlacementModeVM;

            if (placementPanel == null)
            {
                return;
            }

            // Disable/enable other mode buttons
            if (facePlacementPanel != null && fp == CRevFacePlacement.VerticalFace)
            {
                placementPanel.isArrayEnabled = false;
                placementPanel.isGridInstallationEnabled = false;

                // Ceiling and array modes are replaced by Free. The previous m_selfChange value is
                // saved and put back rather than reset to false, because the caller may already
                // have raised it.
                if (placementMode == CRevPlacementMode.Ceiling || isArrayPlacementMode(placementMode) == true)
                {
                    bool m_selfChange_temp = m_selfChange;
                    m_selfChange = true; // make sure toolbar mode is changed but interrupt is not called
                    placementMode = CRevPlacementMode.Free;
                    m_selfChange = m_selfChange_temp; // return to original value
                }
            }
            else
            {
                placementPanel.isArrayEnabled = true;
                placementPanel.isGridInstallationEnabled = true;
            }

            enableOffsetPanelControls(placementMode, fp);

            // facePlacement still holds the old value here, so Revit is interrupted only when the
            // face placement actually changes and the change did not come from code.
            if (m_selfChange == false && facePlacement != fp && interruptRevit != null)
            {
                interruptRevit(true);
            }
        }

        /// <summary>
        /// Handler for finish panel buttons, with the action cast to an installation result. During
        /// array installation Cancel exits normally; another action in CreatingArray moves to
        /// CreatingArrayWithProduct and keeps that action as result, while any later one finishes
        /// the array and returns to placing a generic element.
        /// </summary>
        protected void operationFinished(int action)
        {
            if (arrayInstallationOngoing == true)
            {
                if (action == (int)CRevInstallationResult.Cancel)
                {
                    result = CRevInstallationResult.Cancel;
                    setState(CRevToolbarState.NormalExitState);
                }
                else
                {
                    if (toolbarState == CRevToolbarState.CreatingArray)
                    {
                        // Array installation begins with either 'D' or 'R' button.
                        setState(CRevToolbarState.CreatingArrayWithProduct);
                        result = (CRevInstallationResult)action;
                    }
                    else
                    {
                        result = CRevInstallationResult.FinishArray;
                        setState(CRevToolbarState.PlacingGenericElement);
                    }
                }
            }
            else
            {
                // Outside arrays the action becomes the result, and the panel offsets are saved
                // into offsetOptions, the face offset only when the panel allows it.
                result = (CRevInstallationResult)action;
                if (offsetPanel != null)
                {
                    offsetOptions.productInstallationOffset = offsetPanel.offsetInstallation.ValueRelativeToOffset;
                    if (offsetPanel.isFaceOffsetAllowed)
                    {
                        offsetOptions.productInstallationFaceOffset = offsetPanel.offsetFace.Value;
                    }
                }

                setState(CRevToolbarState.NormalExitState);
            }

            // Do revit interrupt as last operation always, because if Revit is interrupted during modifying toolbar
            // state some things might not be set properly.
            if ((m_selfChange == false) && (interruptRevit != null))
            {
                // Skipped when finishInstallation drives the call, since it raises m_selfChange.
                interruptRevit(true);
            }
        }

        /// <summary>
        /// Product panel buttons store their action as the result and interrupt Revit regardless of
        /// m_selfChange.
        /// </summary>
        protected void productSelectionChanged(int action)
        {
            result = (CRevInstallationResult)action;

            if (interruptRevit != null)
            {
                interruptRevit(true);
            }
        }

        /// <summary>
        /// Central state switch: records the state, then shows, hides and enables panels for it.
        /// Each of its five branches sets arrayInstallationOngoing, which also toggles the array
        /// options panel, and validateProperties runs at the end to recompute finishEnabled.
        /// </summary>
        protected void setState(CRevToolbarState state)
        {
            toolbarState = state;

            if (state == CRevToolbarState.NormalExitState)
            {
                // Back to choosing a mode: connection modes pin the collar adjustment point to
                // Connection, sized modes disable the panel with no adjustment point, and
                // enableOffsetPanelControls then applies the mode and face rules on top.
                if (offsetPanel != null)
                {
                    offsetPanel.IsVisible = true;

                    if (placementMode == CRevPlacementMode.EndOfDuct || placementMode == CRevPlacementMode.SideOfDuct)
                    {
                        offsetPanel.panelEnabled = false;
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Connection;
                    }

                    if (placementMode == CRevPlacementMode.Smart || placementMode == CRevPlacementMode.Auto ||
                        placementMode == CRevPlacementMode.Continuous || placementMode == CRevPlacementMode.SelectedSize)
                    {
                        offsetPanel.panelEnabled = false;
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Undefined;
                    }
                    else if (placementMode == CRevPlacementMode.SmartCollar)
                    {
                        offsetPanel.panelEnabled = true;
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Undefined;
                    }
                    else
                    {
                        offsetPanel.panelEnabled = true;
                    }
                    enableOffsetPanelControls(placementMode, facePlacement);
                }

                placementModePanel.IsEnabled = true;
                facePlacementPanel.IsEnabled = true;
                productSelectionPanel.IsVisible = true;
                productSelectionPanel.productPlacementOngoing = false;
                finishPanel.IsVisible = false;
                arrayInstallationOngoing = false;
                propertiesVisible = true;
            }
            else if (state == CRevToolbarState.PlacingGenericElement)
            {
                // While a product is being placed, mode and face buttons are locked and finish is
                // shown; SmartCollar keeps the panel enabled but fixes the adjustment point to
                // Connection.
                if (offsetPanel != null)
                {
                    if (placementMode == CRevPlacementMode.EndOfDuct || placementMode == CRevPlacementMode.SideOfDuct)
                    {
                        offsetPanel.panelEnabled = false;
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Connection;
                    }
                    else if (placementMode == CRevPlacementMode.SmartCollar)
                    {
                        // Top can be changed only when lock collar is on.
                        offsetPanel.panelEnabled = true;
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Connection;
                    }
                    else if (placementMode == CRevPlacementMode.Smart || placementMode == CRevPlacementMode.Auto ||
                             placementMode == CRevPlacementMode.Continuous || placementMode == CRevPlacementMode.SelectedSize)
                    {
                        offsetPanel.panelEnabled = false;
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Undefined;
                    }
                    else
                    {
                        offsetPanel.panelEnabled = true;
                    }
                }

                placementModePanel.IsEnabled = false;
                facePlacementPanel.IsEnabled = false;
                // For attachedProductClass 0 and the two listed class values the product selection
                // panel is hidden; otherwise its visibility is left as it was.
                if (productSelectionPanel.attachedProductClass == 0 ||
                    productSelectionPanel.attachedProductClass == 1302 ||
                    productSelectionPanel.attachedProductClass == 352)
                {
                    productSelectionPanel.IsVisible = false;
                }
                productSelectionPanel.productPlacementOngoing = true;
                finishPanel.IsVisible = true;
                arrayInstallationOngoing = false;
                propertiesVisible = true;
            }
            else if (state == CRevToolbarState.CreatingOnConnection || state == CRevToolbarState.CreatingByBelviLixSize ||
                     state == CRevToolbarState.ModifyingProperties)
            {
                if (offsetPanel != null)
                {
                    // In ModifyingProperties the panel is enabled, and an adjustment point whose
                    // control is unavailable falls back to Undefined; for example Top with
                    // isTopOffsetEnabled false becomes Undefined.
                    if (state == CRevToolbarState.ModifyingProperties)
                    {
                        offsetPanel.panelEnabled = true;
                        if ((offsetPanel.collarAdjustmentPoint == CRevCollarAdjustmentPoint.Connection && offsetPanel.isConnectionOffsetAvailable == false) ||
                            (offsetPanel.collarAdjustmentPoint == CRevCollarAdjustmentPoint.Bottom && offsetPanel.isBottomOffsetEnabled == false) ||
                            (offsetPanel.collarAdjustmentPoint == CRevCollarAdjustmentPoint.Top && offsetPanel.isTopOffsetEnabled == false) ||
                            (offsetPanel.collarAdjustmentPoint == CRevCollarAdjustmentPoint.Installation && offsetPanel.isInstallationOffsetEnabled == false))
                        {
                            offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Undefined;
                        }
                    }
                    else if (state == CRevToolbarState.CreatingByBelviLixSize)
                    {
                        // Sized creation disables the panel without an adjustment point; creation
                        // on a connection disables it and fixes the point to Connection.
                        offsetPanel.panelEnabled = false;
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Undefined;
                    }
                    else
                    {
                        offsetPanel.panelEnabled = false;

                        // Collar can only be adjusted from connection point.
                        offsetPanel.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Connection;
                    }
                }

                placementModePanel.IsEnabled = true;
                facePlacementPanel.IsEnabled = true;
                productSelectionPanel.productPlacementOngoing = false;
                finishPanel.IsVisible = false;
                arrayInstallationOngoing = false;
                propertiesVisible = true;
            }
            else if (state == CRevToolbarState.CreatingArray)
            {
                // Array states hide the property items; CreatingArray still allows mode and face
                // changes, while CreatingArrayWithProduct below locks them and shows finish.
                offsetPanel.panelEnabled = true;
                placementModePanel.IsEnabled = true;
                facePlacementPanel.IsEnabled = true;
                productSelectionPanel.IsVisible = true;
                finishPanel.IsVisible = false;
                arrayInstallationOngoing = true;
                propertiesVisible = false;
            }
            else if (state == CRevToolbarState.CreatingArrayWithProduct)
            {
                offsetPanel.panelEnabled = true;
                placementModePanel.IsEnabled = false;
                facePlacementPanel.IsEnabled = false;
                // The same kind of class check decides whether product selection is hidden during
                // array placement.
                if (productSelectionPanel.attachedProductClass == 0 ||
                    productSelectionPanel.attachedProductClass == 1302)
                {
                    productSelectionPanel.IsVisible = false;
                }
                productSelectionPanel.productPlacementOngoing = true;
                finishPanel.IsVisible = true;
                arrayInstallationOngoing = true;
                propertiesVisible = false;
            }

            // In the array states onValidated does nothing, so finishEnabled there is left to
            // onValidateOptions.
            validateProperties();
        }

        /// <summary>
        /// Rules in order of precedence: face-based toolbars follow the face placement,
        /// vertical-rotation toolbars follow FreeVerticalRotation, then entering SmartCollar, then
        /// leaving it. The last branch tests the stored placementMode, still the previous mode
        /// during setPlacementMode, so switching away from SmartCollar restores all controls; other
        /// combinations change nothing.
        /// </summary>
        protected void enableOffsetPanelControls(CRevPlacementMode mode, CRevFacePlacement fp)
        {
            if (offsetPanel == null)
            {
                return;
            }

            if (isFaceBasedPlacementButtonsAllowed == true)
            {
                // Disable vertical installation offset buttons when 'WorkPlane' or 'Face' placement is selected
                if ((offsetPanel.isFaceOffsetAllowed == false && (fp == CRevFacePlacement.WorkPlane || fp == CRevFacePlacement.Face)))
                {
                    offsetPanel.panelEnabled = false;
                }
                else if ((offsetPanel.isFaceOffsetAllowed == true && (fp == CRevFacePlacement.WorkPlane || fp == CRevFacePlacement.Face)))
                {
                    offsetPanel.isTopOffsetEnabled = false;
                    offsetPanel.isTopOffsetCollarLockingEnabled = false;
                    offsetPanel.isBottomOffsetEnabled = false;
                }
                else
                {
                    offsetPanel.panelEnabled = true;
                    offsetPanel.isTopOffsetEnabled = true;
                    offsetPanel.isTopOffsetCollarLockingEnabled = true;
                    offsetPanel.isBottomOffsetEnabled = true;
                }
            }
            else if (isVerticalRotationAllowed == true)
            {
                // Vertical rotation switches off top, bottom, collar locking and connection
                // offset; other modes enable the panel, and connection offset only when the offset
                // options report it available.
                if (mode == CRevPlacementMode.FreeVerticalRotation)
                {
                    offsetPanel.isTopOffsetEnabled = false;
                    offsetPanel.isTopOffsetCollarLockingEnabled = false;
                    offsetPanel.isBottomOffsetEnabled = false;
                    offsetPanel.isConnectionOffsetAvailable = false;
                }
                else
                {
                    offsetPanel.panelEnabled = true;
                    offsetPanel.isTopOffsetEnabled = true;
                    offsetPanel.isTopOffsetCollarLockingEnabled = true;
                    offsetPanel.isBottomOffsetEnabled = true;
                    if (offsetOptions.isConnectionOffsetAvailable == true)
                    {
                        offsetPanel.isConnectionOffsetAvailable = true;
                    }
                }
            }
            else if (mode == CRevPlacementMode.SmartCollar)
            {
                // Entering SmartCollar leaves the top offset as the only usable offset control.
                offsetPanel.panelEnabled = true;
                offsetPanel.isTopOffsetEnabled = true;
                offsetPanel.isTopOffsetCollarLockingEnabled = false;
                offsetPanel.isBottomOffsetEnabled = false;
                offsetPanel.isInstallationOffsetEnabled = false;
                offsetPanel.isCollarLengthEnabled = false;
            }
            else if (placementMode == CRevPlacementMode.SmartCollar)
            {
                offsetPanel.panelEnabled = true;
                offsetPanel.isTopOffsetEnabled = true;
                offsetPanel.isTopOffsetCollarLockingEnabled = true;
                offsetPanel.isBottomOffsetEnabled = true;
                offsetPanel.isInstallationOffsetEnabled = true;
                offsetPanel.isCollarLengthEnabled = true;
            }
        }

        /// <summary>
        /// Builds the panels in display order. Component toolbars get an offset panel only for
        /// angled installation, then the component mode panel; others get the offset panel, the
        /// face placement panel when allowed, and the placement mode panel. Product selection and
        /// finish always come last, and the offset options are fully enabled before an offset panel
        /// is built from them.
        /// </summary>
        private void initRibbon(IRevInstallationOptions options, IRevInstallationOffsetOptions offsetOptions, Action<bool> interruptRevitAction)
        {
            List<CRevToolbarPanelVM> panels = new List<CRevToolbarPanelVM>();
            this.offsetOptions = offsetOptions;

            // Create toolbar panels

            // Offset panel
            // Only 'TopPanel' (direction) is available when component installation
            facePlacementPanel = new CRevToolbarPanelFacePlacementVM(options);
            if (options.componentInstallation)
            {
                if (options.angledComponentInstallation)
                {
                    offsetOptions.isTopOffsetEnabled = true;
                    offsetOptions.isTopOffsetCollarLockingEnabled = true;
                    offsetOptions.isBottomOffsetEnabled = true;
                    offsetOptions.isInstallationOffsetEnabled = true;
                    offsetOptions.isCollarLengthEnabled = true;

                    offsetPanel = new CRevToolbarPanelOffsetVM(options, offsetOptions, interruptRevitAction,
                                                               new Action<bool>(onValidateOptions));
                    panels.Add(offsetPanel);
                }

                placementModePanel = new CRevToolbarPanelComponentVM(options);
                // Button clicks are routed to setPlacementMode, productSelectionChanged and
                // operationFinished, each receiving the button action as an int.
                placementModePanel.ButtonClicked = new Action<int>(setPlacementMode);
                panels.Add(placementModePanel);
            }
            else
            {
                offsetOptions.isTopOffsetEnabled = true;
                offsetOptions.isTopOffsetCollarLockingEnabled = true;
                offsetOptions.isBottomOffsetEnabled = true;
                offsetOptions.isInstallationOffsetEnabled = true;
                offsetOptions.isCollarLengthEnabled = true;

                offsetPanel = new CRevToolbarPanelOffsetVM(options, offsetOptions, interruptRevitAction,
                                                           new Action<bool>(onValidateOptions));
                panels.Add(offsetPanel);

                if (isFaceBasedPlacementButtonsAllowed == true)
                {
                    panels.Add(facePlacementPanel);
                }

                // Placement mode panel
                placementModePanel = new CRevToolbarPanelPlacementModeVM(options, offsetOptions);
                placementModePanel.ButtonClicked = new Action<int>(setPlacementMode);
                panels.Add(placementModePanel);
            }

            productSelectionPanel = new CRevToolbarPanelProductSelectionVM(options);
            productSelectionPanel.ButtonClicked = new Action<int>(productSelectionChanged);
            panels.Add(productSelectionPanel);

            // End panel
            finishPanel = new CRevToolbarPanelFinishVM();
            finishPanel.ButtonClicked = new Action<int>(operationFinished);
            panels.Add(finishPanel);

            ToolPanels = new ListCollectionView(panels);
        }

        /// <summary>
        /// Six modes count as array modes; among them the line modes use the path options VM,
        /// ArrayCeiling the grid VM and the rest the area VM.
        /// </summary>
        private static bool isArrayPlacementMode(CRevPlacementMode mode)
        {
            switch (mode)
            {
                case CRevPlacementMode.ArrayDrawArea:
                case CRevPlacementMode.ArrayPickSpace:
                case CRevPlacementMode.ArrayDrawLine:
                case CRevPlacementMode.ArrayDefineArea:
                case CRevPlacementMode.ArrayPickLine:
                case CRevPlacementMode.ArrayCeiling:
                    return true;

                default:
                    return false;
            }
        }

        #endregion Private methods.
    }
}
