/*
 * Backs the riser diagram dialog, holding panel choices, the schematic type, the draw direction,
 * the spacing input fields and the symbol settings as change-notifying properties. A constructor
 * sets the system-diagram flag first, then builds the direction list and input fields, adding the
 * H3 field only for system diagrams. OnWindowLoaded then wraps the panel, direction and
 * schematic-type lists in collection views, and may select a default item in the last two.
 * Choosing a schematic type turns dependent options on or off. CanOkClickedExecute gates the OK
 * command on every required input, and OkClicked only shows warnings for small spacings.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;

using Welvidor.BelviLix.Interop.Utils;

using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class RiserDiagramVM : WindowVM
    {
        /// <summary>
        /// Set only by the first constructor. With the second constructor it stays null, so
        /// CreatePanelLists returns an empty view.
        /// </summary>
        public readonly List<SimpleItemVM> AllPanels;

        public List <SimpleItemVM> ELVSchematicDiagramTypes;
        public List<SimpleItemVM> AllDirectionOptions;

        
        public RiserDiagramVM(List<SimpleItemVM> panels, List<SimpleItemVM> schematicDiagramTypes, RDSymbolSelectionVM symbolSettings, Action<object> symbolSelection, bool isELVSystemDiagram)
        {
            // The SymbolSettings setter replaces null with an empty RDSymbolSelectionVM, so the
            // symbol checks in CanOkClickedExecute have an object to read.
            SymbolSettings = symbolSettings;
            AllPanels = panels;
            ELVSchematicDiagramTypes = schematicDiagramTypes;
            // Must be assigned before intSetting, because GetDirectionOptions reads this flag to
            // decide whether to add the third "Right" option.
            this.isELVSystemDiagram = isELVSystemDiagram;

            intSetting();
            if(this.isELVSystemDiagram == true)
            {
                intELVSetting();
            }

            // The symbol command runs the caller's delegate, and its CanExecute always returns
            // true.
            OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
            SymbolSelectionCmd = new RelayCommand(symbolSelection, CanSymbolSelectionExecute);
        }

        /// <summary>
        /// Creates no commands and no panel list. SymbolSettings is not assigned here, so its
        /// setter's null substitution never runs.
        /// </summary>
        public RiserDiagramVM(List<SimpleItemVM> schematicDiagramTypes, bool isELVSystemDiagram)
        {
            this.ELVSchematicDiagramTypes = schematicDiagramTypes;
            this.isELVSystemDiagram = isELVSystemDiagram;

            intSetting();

            if (this.isELVSystemDiagram == true)
            {
                intELVSetting();
            }
        }



        private void intSetting()
        {
            // The localized text, with an English fallback, is shared as the error message for
            // every input field.
            string invalid_format = CRevString.localStr(60554, "Invalid format");
            
            // Both stay off until a schematic type with Id 4 is chosen in the
            // SelectedSchematicType setter.
            isShowNumberOfDevicesEnabled = false;
            IsEnableUpdatingDeviceGroups = false;
            
            AllDirectionOptions = GetDirectionOptions();
            
            // Defaults are W1=30, W2=50, H1=30 and H2=15, with H2 created disabled. The
            // ValidateInput overload used by each field is picked by the field's type, so floats
            // allow 1 to 999999 and the int field allows 1 to 99.
            DistanceW1 = new InputFieldVM<float>(invalid_format, ValidateInput, 30f);
            DistanceW2 = new InputFieldVM<float>(invalid_format, ValidateInput, 50f);
            DistanceH1 = new InputFieldVM<float>(invalid_format, ValidateInput, 30f);
            DistanceH2 = new InputFieldVM<float>(invalid_format, ValidateInput, 15f) {IsEnabled = false };
            NumberOfDevicesPerLine = new InputFieldVM<int>(invalid_format, ValidateInput, 10) { IsEnabled = false };
        }

        private void intELVSetting()
        {
            // H3 exists only for system diagrams. CanOkClickedExecute also creates it with the
            // same default of 30 if it is still null there.
            DistanceH3 = new InputFieldVM<float>(CRevString.localStr(60554, "Invalid format"), ValidateInput, 30f);
        }

        
        public bool SeperatePanelsByFloor
        {
            get { return PropertyValue(() => SeperatePanelsByFloor); }
            set { SetPropertyValue(() => SeperatePanelsByFloor, value); }
        }

        public bool DrawFloorLine
        {
            get { return PropertyValue(() => DrawFloorLine); }
            set { SetPropertyValue(() => DrawFloorLine, value); }
        }

        public bool DrawReturnWiresForCircuits
        {
            get { return PropertyValue(() => DrawReturnWiresForCircuits); }
            set { SetPropertyValue(() => DrawReturnWiresForCircuits, value); }
        }

        public bool ShowNumberOfDevices
        {
            get { return PropertyValue(() => ShowNumberOfDevices); }
            set { SetPropertyValue(() => ShowNumberOfDevices, value); }
        }

        public bool isELVSystemDiagram
        {
            get { return PropertyValue(() => isELVSystemDiagram); }
            set { SetPropertyValue(() => isELVSystemDiagram, value); }
        }

        public bool isShowNumberOfDevicesEnabled
        {
            get { return PropertyValue(() => isShowNumberOfDevicesEnabled); }
            set { SetPropertyValue(() => isShowNumberOfDevicesEnabled, value); }
        }

        /// <summary>
        /// Both this setter and the isDevicesPerLineChecked setter recompute the text box state, so
        /// the box is enabled only when both flags are true.
        /// </summary>
        public bool isDevicesPerLineEnabled
        {
            get { return PropertyValue(() => isDevicesPerLineEnabled); }
            set 
            { 
                SetPropertyValue(() => isDevicesPerLineEnabled, value);
                SetDevicesPerLineTextBoxEnabled();
            }
        }

        public bool isDevicesPerLineChecked
        {
            get { return PropertyValue(() => isDevicesPerLineChecked); }
            set 
            { 
                SetPropertyValue(() => isDevicesPerLineChecked, value);
                SetDevicesPerLineTextBoxEnabled();
            }
        }

        public bool isDevicesPerLineTextBoxEnabled
        {
            get { return PropertyValue(()=> isDevicesPerLineTextBoxEnabled); }
            set { SetPropertyValue(()=> isDevicesPerLineTextBoxEnabled, value); }
        }

        public InputFieldVM<int> NumberOfDevicesPerLine
        {
            get { return PropertyValue(() => NumberOfDevicesPerLine); }
            set { SetPropertyValue(() => NumberOfDevicesPerLine, value); }
        }

        public InputFieldVM<float> DistanceW1
        {
            get { return PropertyValue(() => DistanceW1); }
            set { SetPropertyValue(() => DistanceW1, value); }
        }

        public InputFieldVM<float> DistanceW2
        {
            get { return PropertyValue(() => DistanceW2); }
            set { SetPropertyValue(() => DistanceW2, value); }
        }

        public InputFieldVM<float> DistanceH1
        {
            get { return PropertyValue(() => DistanceH1); }
            set { SetPropertyValue(() => DistanceH1, value); }
        }

        public InputFieldVM<float> DistanceH2
        {
            get { return PropertyValue(() => DistanceH2); }
            set { SetPropertyValue(() => DistanceH2, value); }
        }

        public InputFieldVM<float> DistanceH3
        {
            get { return PropertyValue(() => DistanceH3); }
            set { SetPropertyValue(() => DistanceH3, value); }
        }       

        public CRevCheckBoxSelectAllVM FeaturesCheckBoxSelectAllVM
        {
            get { return PropertyValue(() => FeaturesCheckBoxSelectAllVM); }
            set { SetPropertyValue(() => FeaturesCheckBoxSelectAllVM, value); }
        }

        public CRevMultipleCheckBoxesVM FeaturesCheckBoxesVM
        {
            get { return PropertyValue(() => FeaturesCheckBoxesVM); }
            set { SetPropertyValue(() => FeaturesCheckBoxesVM, value); }
        }

        public RDSymbolSelectionVM SymbolSettings
        {
            get { return PropertyValue(() => SymbolSettings); }
            // Null is swapped for an RDSymbolSelectionVM built from two empty lists, so the stored
            // value is never null once this setter runs.
            set { SetPropertyValue(() => SymbolSettings, ((value == null) ? new RDSymbolSelectionVM(new List<SimpleItemVM>(), new List<SimpleItemVM>()) : value)); }
        }

        /// <summary>
        /// The setter is private. OnWindowLoaded fills this property by name through
        /// SetPropertyValue instead.
        /// </summary>
        public System.Windows.Data.ListCollectionView Panels
        {
            get { return PropertyValue(() => Panels); }
            private set
            {
                SetPropertyValue(() => Panels, value);
            }
        }

        public System.Windows.Data.ListCollectionView SchematicTypes
        {
            get { return PropertyValue(() => SchematicTypes); }
            private set
            {
                SetPropertyValue(() => SchematicTypes, value);
            }
        }

        public System.Windows.Data.ListCollectionView DirectionOptions
        {
            get { return PropertyValue(() => DirectionOptions); }
            private set
            {
                SetPropertyValue(() => DirectionOptions, value);
            }
        }

        public CRevSimpleItemContainerVM SelectedPanels
        {
            get { return PropertyValue(() => SelectedPanels); }
            set
            {
                SetPropertyValue(() => SelectedPanels, value);
            }
        }

        /// <summary>
        /// A plain auto-property with no change notification. CreateDirectionOptions and
        /// DirectionOptionsChanged both read it.
        /// </summary>
        public SimpleItemVM SelectedDirectionOption
        {
            get;
            set;
        }

        public SimpleItemVM SelectedSchematicType
        {
            get { return PropertyValue(() => SelectedSchematicType); }
            set
            {
                SetPropertyValue(() => SelectedSchematicType, value);
                // Id 4 enables the device-count and device-group options, and any other Id
                // disables them. Id 2 alone enables devices per line. For example, with Id 2 the
                // first two flags go false and the per-line text box turns on only if its checkbox
                // is also ticked.
                if (SelectedSchematicType != null)
                {
                    if(SelectedSchematicType.Id == 4)
                    {
                        isShowNumberOfDevicesEnabled = true;
                        IsEnableUpdatingDeviceGroups = true;
                    }
                    else
                    {
                        isShowNumberOfDevicesEnabled = false;
                        IsEnableUpdatingDeviceGroups = false;
                    }

                    if (SelectedSchematicType.Id == 2)
                        isDevicesPerLineEnabled = true;
                    else
                        isDevicesPerLineEnabled = false;
                }
            }
        }

        public string SelectedSchematicTypeText
        {
            get;
            set;
        }

        public RelayCommand OkButtonClickedCmd
        {
            get;
            set;
        }

        public RelayCommand SymbolSelectionCmd
        {
            get;
            set;
        }

        public bool IsMaintainBaseDirectionVisible
        {
            get { return PropertyValue(() => IsMaintainBaseDirectionVisible); }
            set { SetPropertyValue(() => IsMaintainBaseDirectionVisible, value); }
        }

        public bool MaintainBaseDirectionChecked
        {
            get { return PropertyValue(() => MaintainBaseDirectionChecked); }
            set { SetPropertyValue(() => MaintainBaseDirectionChecked, value); }
        }

        public bool IsUpdateDeviceGroups
        {
            get { return PropertyValue(() => IsUpdateDeviceGroups); }
            set { SetPropertyValue(() => IsUpdateDeviceGroups, value); }
        }

        public bool IsEnableUpdatingDeviceGroups
        {
            get { return PropertyValue(() => IsEnableUpdatingDeviceGroups); }
            set { SetPropertyValue(() => IsEnableUpdatingDeviceGroups, value); }
        }

        /// <summary>
        /// The base load runs first. Building the schematic-type view can select the first type,
        /// which fires the SelectedSchematicType setter and its option flags.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            SetPropertyValue("Panels", CreatePanelLists());
            SetPropertyValue("DirectionOptions", CreateDirectionOptions());
            SetPropertyValue("SchematicTypes", CreateSchematicTypeLists());
        }

        private ListCollectionView CreateSchematicTypeLists()
        {
            if (ELVSchematicDiagramTypes == null)
                return new ListCollectionView(new List<SimpleItemVM>());

            var view = new ListCollectionView(ELVSchematicDiagramTypes);
            // Picks the first type only when none is selected yet, so a type chosen earlier is
            // kept if the window loads again.
            if (SelectedSchematicType == null && ELVSchematicDiagramTypes.Count > 0)
            {
                SelectedSchematicType = ELVSchematicDiagramTypes[0];
            }
            return view;
        }

        /// <summary>
        /// When InUse is false, every check is skipped and OK is allowed. Otherwise each rule below
        /// must hold, in order, and the first failure returns false. It reads SelectedPanels.Items,
        /// which CreatePanelLists fills.
        /// </summary>
        protected bool CanOkClickedExecute(object obj)
        {
            if (!InUse)
                return true;

            if (SelectedPanels.Items.Count == 0)
                return false;

            // At least one panel must be ticked. A non-empty list with nothing selected still
            // blocks OK.
            if (!SelectedPanels.Items.Exists(s => s.IsSelected))
                return false;

            if (!DistanceW1.IsValueValid)
                return false;

            if (!DistanceW2.IsValueValid)
                return false;

            if (!DistanceH1.IsValueValid)
                return false;

            if (!DistanceH2.IsValueValid)
                return false;

            if (string.IsNullOrEmpty(SymbolSettings.SelectedFloorLineTypeText))
                return false;

            if (string.IsNullOrEmpty(SymbolSettings.SelectedWireTypeText))
                return false;

            if (SymbolSettings.SelectedFloorLineType == null)
                return false;

            if (SymbolSettings.SelectedWireType == null)
                return false;

            // Checked regardless of whether the per-line field is currently enabled.
            if (!NumberOfDevicesPerLine.IsValueValid)
                return false;

            if (isELVSystemDiagram == true)
            {
                if (SelectedSchematicType == null)
                {
                    return false;
                }
                else
                {
                    // If H3 is missing, it is created here with the default 30 and the checks go
                    // on without failing. Its value is only validated on a later call.
                    if (DistanceH3 != null)
                    {
                        if (!DistanceH3.IsValueValid)
                            return false;
                    }
                    else
                    {
                        string invalid_format = CRevString.localStr(60554, "Invalid format");
                        DistanceH3 = new InputFieldVM<float>(invalid_format, ValidateInput, 30f);
                    }
                }
            }
            else
            {
                // For non-system diagrams, all four symbol family names must be non-empty.
                if (string.IsNullOrEmpty(SymbolSettings.MainSymbolRfaName))
                    return false;
                if (string.IsNullOrEmpty(SymbolSettings.SubSymbolRfaName))
                    return false;
                if (string.IsNullOrEmpty(SymbolSettings.FinalSymbolRfaName))
                    return false;
                if (string.IsNullOrEmpty(SymbolSettings.TransformerSymbolRfaName))
                    return false;
            }

            // Validation from the base class runs last, after all the field-specific rules.
            if (!ValidateProperties())
                return false;

            return true;
        }

        /// <summary>
        /// Only warns and never cancels. Validation accepts spacings from 1 upward, so W1 = 11
        /// passes CanOkClickedExecute but shows this message, while W1 = 11.5 does not.
        /// </summary>
        protected void OkClicked(object buttonObj)
        {
            if (DistanceW1.Value <= 11.0f)
            {
                CRevUIUtils.errMsg(70536, "If distance between circuits (W1) is 11 or less, diagram might not be created properly.");
            }
            // The H3 warning applies only to system diagrams, since other diagrams have no H3
            // field.
            if (isELVSystemDiagram == true && DistanceH3 != null)
            {
                if (DistanceH3.Value <= 11.0f)
                {
                    CRevUIUtils.errMsg(70538, "If distance between devices (H3) is 11 or less, diagram might not be created properly.");
                }
            }
        }

        protected bool CanSymbolSelectionExecute(object obj)
        {
            return true;
        }

        private ListCollectionView CreatePanelLists()
        {
            if (AllPanels == null)
                return new ListCollectionView(new List<SimpleItemVM>());

            // On first load a container is built from AllPanels. On later loads CombineSelections
            // merges AllPanels into the existing container.
            if (SelectedPanels == null)
            {
                var itemContainer = new CRevSimpleItemContainerVM(AllPanels);
                SetPropertyValue("SelectedPanels", itemContainer);
            }
            else
            {
                SelectedPanels.CombineSelections(AllPanels);
            }

            // Sorting is skipped for an empty list. The view wraps the container's own Items list,
            // so selection flags set through the view land in SelectedPanels.
            if(SelectedPanels.Items.Count > 0)
            {
                SelectedPanels.Items.Sort();
            }

            var view = new ListCollectionView(SelectedPanels.Items);
                        
            return view;
        }

        private ListCollectionView CreateDirectionOptions()
        {
            // A null list becomes empty. Otherwise, when no direction is selected yet, the first
            // option (Up) is marked selected.
            if (AllDirectionOptions == null)
            {
                AllDirectionOptions = new List<SimpleItemVM>();
            }
            else if (AllDirectionOptions.Count > 0 && SelectedDirectionOption == null)
            {
                AllDirectionOptions[0].IsSelected = true;
            }

            var view = new ListCollectionView(AllDirectionOptions);
            // Every change of the current item runs DirectionOptionsChanged, which updates the
            // "maintain base direction" visibility.
            view.CurrentChanged += new EventHandler(DirectionOptionsChanged);

            return view;
        }

        /// <summary>
        /// Each option's Id matches its Role: 1 is Up, 2 is Down, and 3 is Right, which is added
        /// only for system diagrams.
        /// </summary>
        private List<SimpleItemVM> GetDirectionOptions()
        {
            var options = new List<SimpleItemVM>();
            
            var item = new SimpleItemVM(CRevString.localStr(70508, "Draw Direction UP"), 1)
            {
                Role = 1
            };
            options.Add(item);
            
            item = new SimpleItemVM(CRevString.localStr(70510, "Draw Direction Down"), 2)
            {
                Role = 2
            };
            options.Add(item);

            if (isELVSystemDiagram)
            {
                item = new SimpleItemVM(CRevString.localStr(70524, "Draw Direction Right"), 3)
                {
                    Role = 3
                };
                options.Add(item);
            }

            return options;
        }

        private void DirectionOptionsChanged(Object sender, EventArgs args)
        {
            // Nothing changes while no option is selected, so the visibility keeps its previous
            // value.
            if (SelectedDirectionOption == null)
            {
                return;
            }

            // Only Role 2 (Down) shows the "maintain base direction" choice.
            if (SelectedDirectionOption.Role == 2)
            {
                IsMaintainBaseDirectionVisible = true;
            }
            else
            {
                IsMaintainBaseDirectionVisible = false;
            }
        }

        /// <summary>
        /// The range is inclusive. For example, 1.0 and 999999.0 pass and 0.5 fails. On failure the
        /// range text becomes the error detail, and on success that detail is cleared.
        /// </summary>
        private bool ValidateInput(float val, ref string str)
        {
            str = string.Empty;
            bool retVal = true;

            if (val < 1.0f || val > 999999.0f)
            {
                retVal = false;
                str = "1 ... 999999";
            }

            return retVal;
        }
        /// <summary>
        /// The range is inclusive, so 1 to 99 devices per line are accepted and 0 or 100 are
        /// rejected.
        /// </summary>
        private bool ValidateInput(int val, ref string str)
        {
            str = string.Empty;
            bool retVal = true;

            if (val < 1 || val > 99)
            {
                retVal = false;
                str = "1 ... 99";
            }

            return retVal;
        }

        private void SetDevicesPerLineTextBoxEnabled()
        {
            isDevicesPerLineTextBoxEnabled = isDevicesPerLineChecked && isDevicesPerLineEnabled;
        }
    }
}
