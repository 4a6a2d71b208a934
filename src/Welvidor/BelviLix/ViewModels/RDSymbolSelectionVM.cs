/*
 * Backs a dialog in which four schematic symbols, a floor line type and a wire type are chosen.
 * The constructor wraps the two type lists in filtered views. It also builds one
 * CRevSymbolSelectionVM per SchematicSymbolType, each with that type's int value as Id and all
 * sharing one select command. Symbol data moves both ways between those entries and the flat name
 * and preview properties. OnWindowLoaded copies the non-null properties into the entries, and
 * SelectClicked points ExternalDialogAction at the clicked entry, raises ShowExternalDialog and
 * copies the entry's name and preview back when both are present.
 */
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Welvidor.BelviLix.ViewModels
{
    public class RDSymbolSelectionVM : WindowVM
    {
        /// <summary>
        /// Values serve both as dictionary keys and as entry Ids, and SelectClicked and SetSymbol
        /// turn an Id back into this type by casting.
        /// </summary>
        public enum SchematicSymbolType
        {
            MainPanel = 0,
            SubPanelParent = 1,
            SubPanelChildOnly = 2,
            Transformer = 3,
        }

        /// <summary>
        /// List that the FloorLineTypes view is built over.
        /// </summary>
        private List<SimpleItemVM> allFloorLineTypes;

        private List<SimpleItemVM> allWireTypes;

        /// <summary>
        /// One entry per symbol type, filled by the first constructor. The parameterless
        /// constructor leaves it null.
        /// </summary>
        private Dictionary<SchematicSymbolType, CRevSymbolSelectionVM> symbols;

        public RDSymbolSelectionVM(List<SimpleItemVM> floorLineTypes, List<SimpleItemVM> wireTypes)
        {
            string warningMsg = CRevString.localStr(60554, "Invalid format");

            CreateFloorLineTypeLists(floorLineTypes);
            CreateWireTypeLists(wireTypes);

            symbols = new Dictionary<SchematicSymbolType, CRevSymbolSelectionVM>(4);
            // One command serves all four entries. Its parameter must be a boxed int holding a
            // SchematicSymbolType value, which SelectClicked unboxes.
            Action<object> param = (object buttonObj) => SelectClicked(buttonObj);
            Predicate<object> predicate = (object obj) => CanSelectClickedExecute(obj);
            RelayCommand cmd = new RelayCommand(param, predicate);

            // Passing the enum's int value as Id is what lets SetSymbol and the switch in
            // SelectClicked map an entry back to its type.
            symbols.Add(SchematicSymbolType.MainPanel, new CRevSymbolSelectionVM((int)SchematicSymbolType.MainPanel, CRevString.localStr(70502, "Main switchboard"), CRevString.localStr(70512, "Rfa Name"))
            {
                EnableTextField = false,
                ButtonCommand = cmd
            });

            symbols.Add(SchematicSymbolType.SubPanelParent, new CRevSymbolSelectionVM((int)SchematicSymbolType.SubPanelParent, CRevString.localStr(70504, "Sub switchboard"), CRevString.localStr(70512, "Rfa Name"))
            {
                EnableTextField = false,
                ButtonCommand = cmd
            });

            symbols.Add(SchematicSymbolType.SubPanelChildOnly, new CRevSymbolSelectionVM((int)SchematicSymbolType.SubPanelChildOnly, CRevString.localStr(70506, "Final switchboard"), CRevString.localStr(70512, "Rfa Name"))
            {
                EnableTextField = false,
                ButtonCommand = cmd
            });

            symbols.Add(SchematicSymbolType.Transformer, new CRevSymbolSelectionVM((int)SchematicSymbolType.Transformer, CRevString.localStr(70540, "Transformer"), CRevString.localStr(70512, "Rfa Name"))
            {
                EnableTextField = false,
                ButtonCommand = cmd
            });

            OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
        }

        /// <summary>
        /// Leaves symbols, both type views and OkButtonClickedCmd unset.
        /// </summary>
        public RDSymbolSelectionVM() { }

        public RelayCommand OkButtonClickedCmd { get; set; }

        /// <summary>
        /// Builds a new list on each read, so changing the returned list does not change the
        /// entries.
        /// </summary>
        public List<CRevSymbolSelectionVM> Symbols
        {
            get { return symbols.Values.ToList(); }
        }

        public ListCollectionView FloorLineTypes
        {
            get { return PropertyValue(() => FloorLineTypes); }
            private set { SetPropertyValue(() => FloorLineTypes, value); }
        }

        public ListCollectionView WireTypes
        {
            get { return PropertyValue(() => WireTypes); }
            private set { SetPropertyValue(() => WireTypes, value); }
        }

        public bool ShowExternalDialog
        {
            get { return PropertyValue(() => ShowExternalDialog); }
            set { SetPropertyValue(() => ShowExternalDialog, value); }
        }

        public int ExternalDialogResult
        {
            get { return PropertyValue(() => ExternalDialogResult); }
            set { SetPropertyValue(() => ExternalDialogResult, value); }
        }

        public CRevSymbolSelectionVM ExternalDialogAction
        {
            get { return PropertyValue(() => ExternalDialogAction); }
            set { SetPropertyValue(() => ExternalDialogAction, value); }
        }

        public SimpleItemVM SelectedFloorLineType { get; set; }

        public SimpleItemVM SelectedWireType { get; set; }

        public string SelectedFloorLineTypeText { get; set; }

        public string SelectedWireTypeText { get; set; }

        /// <summary>
        /// These name and preview pairs mirror the entries' TextFieldValue and PreviewImage:
        /// OnWindowLoaded reads them and SelectClicked writes them.
        /// </summary>
        public System.Drawing.Image MainSymbolPreview { get; set; }

        public string MainSymbolRfaName { get; set; }

        public System.Drawing.Image SubSymbolPreview { get; set; }

        public string SubSymbolRfaName { get; set; }

        public System.Drawing.Image FinalSymbolPreview { get; set; }

        public string FinalSymbolRfaName { get; set; }

        public System.Drawing.Image TransformerSymbolPreview { get; set; }

        public string TransformerSymbolRfaName { get; set; }

        /// <summary>
        /// Only non-null values are copied, so an entry keeps its own name or preview where the
        /// matching property is null. Name and preview are handled separately here, unlike in
        /// SelectClicked.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            if (MainSymbolRfaName != null)
            {
                symbols[SchematicSymbolType.MainPanel].TextFieldValue = MainSymbolRfaName;
            }

            if (MainSymbolPreview != null)
            {
                symbols[SchematicSymbolType.MainPanel].PreviewImage = MainSymbolPreview;
            }

            if (SubSymbolRfaName != null)
            {
                symbols[SchematicSymbolType.SubPanelParent].TextFieldValue = SubSymbolRfaName;
            }

            if (SubSymbolPreview != null)
            {
                symbols[SchematicSymbolType.SubPanelParent].PreviewImage = SubSymbolPreview;
            }

            if (FinalSymbolRfaName != null)
            {
                symbols[SchematicSymbolType.SubPanelChildOnly].TextFieldValue = FinalSymbolRfaName;
            }

            if (FinalSymbolPreview != null)
            {
                symbols[SchematicSymbolType.SubPanelChildOnly].PreviewImage = FinalSymbolPreview;
            }

            if (TransformerSymbolRfaName != null)
            {
                symbols[SchematicSymbolType.Transformer].TextFieldValue = TransformerSymbolRfaName;
            }

            if (TransformerSymbolPreview != null)
            {
                symbols[SchematicSymbolType.Transformer].PreviewImage = TransformerSymbolPreview;
            }
        }

        /// <summary>
        /// A type without an entry raises ArgumentException instead of the dictionary's
        /// KeyNotFoundException.
        /// </summary>
        public CRevSymbolSelectionVM SymbolByType(SchematicSymbolType type)
        {
            if (!symbols.ContainsKey(type))
            {
                throw new ArgumentException("Symbol missing for the given type", nameof(type));
            }

            return symbols[type];
        }

        public CRevSymbolSelectionVM SymbolByTypeInt(int typeId)
        {
            // The cast accepts any int, so an id such as 7 reaches SymbolByType and fails there
            // with ArgumentException.
            SchematicSymbolType type = (SchematicSymbolType)typeId;

            return SymbolByType(type);
        }

        /// <summary>
        /// Replaces the existing entry picked by the new entry's Id and cannot add one, so the
        /// dictionary keeps its four keys. The replacement is stored as given, so its ButtonCommand
        /// is whatever the caller set.
        /// </summary>
        public void SetSymbol(CRevSymbolSelectionVM ss)
        {
            SchematicSymbolType type = (SchematicSymbolType)ss.Id;

            if (!symbols.ContainsKey(type))
            {
                throw new ArgumentException("Symbol missing for the given type", nameof(type));
            }

            symbols[type] = ss;
        }

        private void CreateFloorLineTypeLists(List<SimpleItemVM> floorLineTypes)
        {
            allFloorLineTypes = floorLineTypes;

            // SimpleItemVM.IsItemVisible decides which items the view shows.
            var view = new ListCollectionView(allFloorLineTypes)
            {
                Filter = SimpleItemVM.IsItemVisible
            };
            SetPropertyValue(nameof(FloorLineTypes), view);
        }

        private void CreateWireTypeLists(List<SimpleItemVM> wireTypes)
        {
            allWireTypes = wireTypes;

            var view = new ListCollectionView(allWireTypes)
            {
                Filter = SimpleItemVM.IsItemVisible
            };
            SetPropertyValue(nameof(WireTypes), view);
        }

        /// <summary>
        /// OK and select share the same gate: once the dialog is in use, both depend on the base
        /// property validation.
        /// </summary>
        private bool CanOkClickedExecute(object obj)
        {
            // Debug mode: Let the user do whatever he wants
            if (!InUse)
            {
                return true;
            }

            return ValidateProperties();
        }

        private void OkClicked(object buttonObj)
        {
        }

        private bool CanSelectClickedExecute(object obj)
        {
            // Debug mode: Let the user do whatever he wants
            if (!InUse)
            {
                return true;
            }

            return ValidateProperties();
        }

        private void SelectClicked(object buttonObj)
        {
            // buttonObj must be a boxed int, and its value names the symbol type to edit.
            int buttId = (int)buttonObj;
            if (symbols == null)
            {
                return;
            }

            // Ids larger than the number of entries end the click here.
            if (symbols.Count < buttId)
            {
                return;
            }

            ExternalDialogAction = SymbolByTypeInt(buttId);

            // The flag is raised before the checks below, so it is set even when the entry has no
            // name or preview yet.
            ShowExternalDialog = true;

            if (ExternalDialogAction == null)
            {
                return;
            }

            // The flat properties change only when the entry has both a name and a preview. An
            // entry with a name but no preview leaves them as they were.
            if (ExternalDialogAction.TextFieldValue == null)
            {
                return;
            }

            if (ExternalDialogAction.PreviewImage == null)
            {
                return;
            }

            // Routes the entry's name and preview to the property pair for its type, using the Id
            // set in the constructor or by SetSymbol.
            switch (ExternalDialogAction.Id)
            {
                case (int)SchematicSymbolType.MainPanel:
                    MainSymbolRfaName = ExternalDialogAction.TextFieldValue;
                    MainSymbolPreview = ExternalDialogAction.PreviewImage;
                    break;
                case (int)SchematicSymbolType.SubPanelParent:
                    SubSymbolRfaName = ExternalDialogAction.TextFieldValue;
                    SubSymbolPreview = ExternalDialogAction.PreviewImage;
                    break;
                case (int)SchematicSymbolType.SubPanelChildOnly:
                    FinalSymbolRfaName = ExternalDialogAction.TextFieldValue;
                    FinalSymbolPreview = ExternalDialogAction.PreviewImage;
                    break;
                case (int)SchematicSymbolType.Transformer:
                    TransformerSymbolRfaName = ExternalDialogAction.TextFieldValue;
                    TransformerSymbolPreview = ExternalDialogAction.PreviewImage;
                    break;
            }
        }
    }
}
