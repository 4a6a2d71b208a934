/*
 * Holds the view-model side of editing a parameter map, a list of mapping items that each link a
 * local parameter and a remote parameter for a set of categories, plus a modal dialog model for
 * importing mappings from another file. ParameterMapConfigVM builds its lists in Init from the
 * data given to its constructor, opens ParameterMappingEditVM for new, copied or edited items, and
 * raises ChangesCommitted when the user saves. Importing runs through ImportConfigDlgVM: the main
 * model asks the view for a file path, the dialog loads and checks that file and lists its
 * mappings, and the main model then merges the checked ones into its own list. Both models talk to
 * the view by setting a bool property to true and straight back to false, then reading values the
 * view wrote back during that change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.ParameterMapperUI;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Implements IConfirmOnExitVM so the hosting window can ask before closing; unsavedChanges,
    /// set here by removals and cleared by saving, decides whether the unsaved-changes question is
    /// asked.
    /// </summary>
    public class ParameterMapConfigVM : ParameterMapConfigBaseVM, IConfirmOnExitVM
    {
        /// <summary>
        /// Fills the shared LocalPartTypeItems once for the type, before any instance exists, with
        /// one entry per supported part class keyed by its class number.
        /// </summary>
        static ParameterMapConfigVM()
        {
            CreateLocalPartTypes();
        }

        /// <summary>
        /// The localParams parameter is a list, while this.localParams is the field that receives
        /// the provider. The provider and modelData are stored before Init because Init passes the
        /// provider to EnableCommonFilter and builds MapItems from modelData.Mapping.
        /// </summary>
        public ParameterMapConfigVM(ParameterMapConfigData data, CRevParameterDataProvider localPdp,
                                        List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc,
                                        List<SimpleItemVM> remoteSources)
        {
            this.localParams = localPdp;
            modelData = data;
          
            Init(
                localParams,
                remoteParamFunc,
                remoteSources
                );
        }

        public event EventHandler ChangesCommitted;

        #region Properties
        /// <summary>
        /// A plain field the constructor does not set, so the header built in Init can lack the
        /// path; OnWindowLoaded rebuilds the header once the caller has assigned it.
        /// </summary>
        public string FilePath;
        /// <summary>
        /// Pulsed true then false by ConfirmOnCancel to ask the view about unsaved changes; the
        /// answer is read back from ConfirmResult.
        /// </summary>
        public bool ConfirmUnsaved
        {
            get { return PropertyValue(() => ConfirmUnsaved); }
            set { SetPropertyValue(() => ConfirmUnsaved, value); }
        }

        public bool ConfirmEditCancel
        {
            get { return PropertyValue(() => ConfirmEditCancel); }
            set { SetPropertyValue(() => ConfirmEditCancel, value); }
        }

        /// <summary>
        /// Answer the view writes while one of the confirm pulses is handled; ConfirmOnCancel tests
        /// it only against No and Yes.
        /// </summary>
        public MessageBoxResult ConfirmResult
        {
            get { return PropertyValue(() => ConfirmResult); }
            set { SetPropertyValue(() => ConfirmResult, value); }
        }

        /// <summary>
        /// Pulsed by OpenImportConfig; ImportFilePath and BrowseCancelled are read right after the
        /// pulse, so the view must fill them while handling it.
        /// </summary>
        public bool ShowOpenImportFile
        {
            get { return PropertyValue(() => ShowOpenImportFile); }
            set { SetPropertyValue(() => ShowOpenImportFile, value); }
        }

        public string ImportFilePath
        {
            get { return PropertyValue(() => ImportFilePath); }
            set { SetPropertyValue(() => ImportFilePath, value); }
        }

        public bool BrowseCancelled
        {
            get { return PropertyValue(() => BrowseCancelled); }
            set { SetPropertyValue(() => BrowseCancelled, value); }
        }

        public string ViewHeader
        {
            get { return PropertyValue(() => ViewHeader); }
            set { SetPropertyValue(() => ViewHeader, value); }
        }

        public ImportConfigDlgVM ImportConfigDlgVM
        {
            get { return PropertyValue(() => ImportConfigDlgVM); }
            set { SetPropertyValue(() => ImportConfigDlgVM, value); }
        }
        #endregion

        #region Commands
        public RelayCommand AddMapItem
        {
            get;
            private set;
        }

        public RelayCommand CopyMapItem
        {
            get;
            private set;
        }

        public RelayCommand RemoveMapItem
        {
            get;
            private set;
        }

        public RelayCommand EditMapItem
        {
            get;
            private set;
        }

        public RelayCommand SaveMapping
        {
            get;
            private set;
        }

        public RelayCommand ImportConfig
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Serves as CanExecute for Copy, Remove and Edit, so those commands are disabled while no
        /// list item is current.
        /// </summary>
        private bool ItemSelected
        {
            get { return MapItems.CurrentItem != null; }
        }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            // Open empty item if mappings list is empty.
            if (MapItems.Count == 0)
            {
                OpenNew();
            }

            // Rebuilt here because FilePath may only be assigned after construction, after Init
            // has already built the header once.
            ViewHeader = CRevString.localStr(73300, "Parameter Map Configuration: ") + " " + FilePath;
        }

        /// <summary>
        /// Returns true to let the window close. An open item editor is asked about first, and a No
        /// answer keeps the window open; after that, closing goes ahead without asking when nothing
        /// is unsaved, and otherwise only on a Yes. Example: editor closed, unsavedChanges true,
        /// the user answers No, so the method returns false.
        /// </summary>
        public bool ConfirmOnCancel()
        {
            // Close item editor if open.
            if (EditVm.IsOpen)
            {
                // Setting true and then false raises two change notifications; ConfirmResult is
                // read straight after, so the result depends on the view writing the answer while
                // it handles the true value.
                ConfirmEditCancel = true;
                ConfirmEditCancel = false;

                if (ConfirmResult == MessageBoxResult.No)
                {
                    return false;
                }
            }

            if (!unsavedChanges)
            {
                return true;
            }

            ConfirmUnsaved = true;
            ConfirmUnsaved = false;
            return (ConfirmResult == MessageBoxResult.Yes);
        }

        /// <summary>
        /// OK needs no confirmation in this model, so closing by OK is allowed unconditionally.
        /// </summary>
        public bool ConfirmOnOK()
        {
            return true;
        }

        private static void CreateLocalPartTypes()
        {
            foreach (int pclass in CRevSchematicUtils.supportedPartClasses)
            {
                LocalPartTypeItems.Add((long)pclass, new SimpleItemVM(CRevSchematicUtils.getPartClassName(pclass), pclass));
            }
        }

        /// <summary>
        /// Order matters here: MapItems is built from modelData, and EnableCommonFilter reads
        /// EditVm.CategoryList, so EditVm must exist before the filter is set up.
        /// </summary>
        protected override void Init(List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc, List<SimpleItemVM> remoteSources)
        {
            localParameters = localParams;
            remoteParamFunction = remoteParamFunc;
            remoteSourcesList = remoteSources;

            // Wraps the static part types in a view sorted ascending by Text1, which is then
            // handed to the editor.
            var sortedPartTypes = new CRevMultiSelListCollectionView<SimpleItemVM>(LocalPartTypeItems.Values.ToList());
            sortedPartTypes.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
            
            LocalParametersSelection =  ParameterSelectionVM.LocalParameterSelection(localParams);
            RemoteParametersSelection = ParameterSelectionVM.RemoteParameterSelection(remoteSources, remoteParamFunc);
          
            MapItems = CreateParameterMapList(modelData.Mapping);

            ViewHeader = CRevString.localStr(73300, "Parameter Map Configuration: ") + " " + FilePath;

            // The editor reports committed items back through CommitFunc, set here to
            // HandleItemCommit.
            EditVm = new ParameterMappingEditVM(sortedPartTypes, LocalParametersSelection, RemoteParametersSelection, ItemOnEdit);
            EditVm.CommitFunc = HandleItemCommit;
            // Filters with the provider held in this.localParams, not with the localParams list
            // argument.
            LocalParametersSelection.EnableCommonFilter(this.localParams,  EditVm.CategoryList);
           
            AddMapItem = new RelayCommand(o =>
            {
                OpenNew();
            }, o => true);

            CopyMapItem = new RelayCommand(o =>
            {
                OpenCopy();
            }, o => ItemSelected);

            RemoveMapItem = new RelayCommand(o =>
            {
                RemoveCurrentItem();
            }, o => ItemSelected);

            EditMapItem = new RelayCommand(o =>
            {
                OpenEdit();
            }, o => ItemSelected);

            // Enabled only while unsavedChanges is true; SaveToModel clears it.
            SaveMapping = new RelayCommand(o =>
            {
                SaveToModel();
            }, o => unsavedChanges);

            ImportConfig = new RelayCommand(o =>
            {
                OpenImportConfig();
            }, o => true);
        }

        #region Editor

        private void OpenNew()
        {
            OpenEdit(MapItemEditMode.New);
        }

        private void OpenCopy()
        {
            // The command's CanExecute already requires a current item; this throw covers calls
            // made without one.
            if (MapItems.CurrentItem == null)
            {
                throw new InvalidOperationException("Internal error: Edit on non existing selection.");
            }

            OpenEdit(MapItemEditMode.NewCopy);
        }

        private void OpenEdit()
        {
            if (MapItems.CurrentItem == null)
            {
                throw new InvalidOperationException("Internal error: Edit on non existing selection.");
            }

            OpenEdit(MapItemEditMode.Edit);
        }

        /// <summary>
        /// Every editor opening goes through here and calls Reset before Open, in that order, for
        /// New, NewCopy and Edit alike.
        /// </summary>
        private void OpenEdit(MapItemEditMode mode)
        {
            EditVm.Reset();
            EditVm.Open(mode);
        }

        /// <summary>
        /// Asks the view for a file, refuses the file being edited, lets the dialog load and show
        /// it, and, if the user confirms, walks the checked items. An item for which
        /// FindSimilarMapping returns a mapping with the same categories counts as a duplicate;
        /// otherwise a mapping with the same local and remote identifiers is replaced by the
        /// imported item, which takes over the old categories it lacked, and any other valid item
        /// is added. A summary text is shown through the dialog at the end.
        /// </summary>
        private void OpenImportConfig()
        {
            // A new dialog model is made for each import, so nothing from an earlier import stays
            // in it.
            ImportConfigDlgVM = new ImportConfigDlgVM(localParameters, remoteParamFunction, remoteSourcesList);

            ShowOpenImportFile = true;
            ShowOpenImportFile = false;

            // return on cancel
            if (BrowseCancelled) { return; } 

            // Return on id file Path is null or empty
            if(string.IsNullOrEmpty(ImportFilePath)){ return; } 

            // Exact string comparison; importing the open file is refused with a message shown by
            // pulsing ShowImport, and ImportTxt is emptied afterwards.
            if (ImportFilePath == FilePath)
            {
                ImportConfigDlgVM.ImportTxt = (CRevString.localStr(73306, "Imported file is same as current file.") ?? "");
                ImportConfigDlgVM.ShowImport = true;
                ImportConfigDlgVM.ShowImport = false;
                ImportConfigDlgVM.ImportTxt = string.Empty;
                return;
            }

            // True only when the file passed the format check and the dialog closed through
            // ImportSelections with at least one item checked.
            bool importConfirmed = ImportConfigDlgVM.ShowConfiguration(ImportFilePath);
         
            //Variables
            int oldItemsCount = ((List<ParameterMapItemVM>)MapItems.SourceCollection).Count; // No of items before import
            int importedItems = 0; 
            bool categoriesImported = false;
            bool duplicatesFound = false;
            bool allItemsValid = false;
            
            // Comparison function
            Func<ParameterMapItemVM, ParameterMapItemVM, bool> compareDelegate = (item1, item2) =>
            {
                // True when both lists have the same size and every category of item1 is in item2,
                // so order does not matter: {A,B} against {B,A} gives true, while {A} against
                // {A,B} gives false on the count.
                return item1.Categories.All(item2.Categories.Contains) &&
                       item1.Categories.Count == item2.Categories.Count;
            };

            if (importConfirmed)
            {
                foreach (ParameterMapItemVM item in ImportConfigDlgVM.MapItems.SourceCollection)
                {
                    // Only items checked in the dialog are considered.
                    if (item.IsActive)
                    {
                        // Return the mapping that contains both local and remote parameter from main map configuration
                        ParameterMapItemVM oldMapping = MapItems.SourceCollection.Cast<ParameterMapItemVM>()
                                                        .Where(x => x.LocalParameter.IdentifierString == item.LocalParameter.IdentifierString &&
                                                               x.RemoteParameter.IdentifierString == item.RemoteParameter.IdentifierString)
                                                        .FirstOrDefault();
                     
                        // Check whether localparam of other category -> target map is present in new item if yes don't allow new new item or map configuration
                        allItemsValid = ValidateNewItem(item);

                        // If all new items are valid -> Proceed imports of config
                        if (allItemsValid)
                        {
                            // Return points to the similar mapping having same local and remote parameters
                            ParameterMapItemVM similarMapping = FindSimilarMapping(item);

                            // If similar mapping categories aren't changed then don't import mapping
                            if (similarMapping != null && compareDelegate(item, similarMapping))
                            {
                                duplicatesFound = true;
                            }
                            else
                            {
                                // If mapping didn't contain similar categories and same localparam, remoteparam
                                if (oldMapping != null) // if old mapping contains both local and remote parameter add only different categories
                                {
                                    // Keeps the old mapping's categories that the imported item
                                    // lacks. Example: old {A,B} and imported {B,C} give {A}; the
                                    // old entry is removed and the imported item grows to {B,C,A},
                                    // so the two end as one entry. With old {B} and imported {B,C}
                                    // the list is empty and the case is reported as a duplicate.
                                    List<SimpleItemVM> modifiedList = oldMapping.Categories.Where(x => !item.Categories.Contains(x)).ToList();
                                    MapItems.Remove(oldMapping);
                                    if(modifiedList.Count < 1) // some categories are same -> show dialog text that duplicate mappings are removed.
                                    {
                                        duplicatesFound = true;
                                    }
                                    foreach (var cat in modifiedList)
                                    {
                                        // This changes the dialog's own item before the clone
                                        // below is taken.
                                        item.Categories.Add(cat);
                                        categoriesImported = true;
                                    }
                                }

                                // If duplicate items are present remove duplicate items and then add new items to map
                                ParameterMapItemVM modalItem = (ParameterMapItemVM)item.Clone();
                                // AddNewItem opens an add transaction on the collection view;
                                // CommitNew ends it so the item lands in the source list and
                                // another add can begin.
                                MapItems.AddNewItem(modalItem);
                                EditVm.ImportMap(modalItem);

                                if (MapItems.IsAddingNew)
                                {
                                    MapItems.CommitNew();
                                }
                            }
                        }
                    }
                }

                // Items imported
                importedItems = Math.Abs(((List<ParameterMapItemVM>)MapItems.SourceCollection).Count - oldItemsCount);

                // The count is the net growth of the list: a merge removes one entry and adds one,
                // so it adds nothing. Example: 5 entries before, two new items and one merge leave
                // 7, reported as 2.
                ImportConfigDlgVM.ImportTxt = $"{CRevString.localStr(34108, "Configurations imported:")} {importedItems}";

                if (categoriesImported)
                {
                    ImportConfigDlgVM.ImportTxt += "\n" + CRevString.localStr(73304, "Categories imported!");
                }

                if (duplicatesFound)
                {
                    ImportConfigDlgVM.ImportTxt += "\n" + CRevString.localStr(73308, "Duplicate mappings were skipped!");
                }

                // Inform that no mappings with same target and categories is allowed
                if (!allItemsValid)
                {
                    ImportConfigDlgVM.ImportTxt += "\n" + CRevString.localStr(34158, "Selected category & target combination already exists.");
                }

                ImportConfigDlgVM.ShowImport = true;
                ImportConfigDlgVM.ShowImport = false;
                // Clears the dialog's list and Import flag once the summary has been shown.
                ImportConfigDlgVM.ResetMapping();
            }
        }

        #endregion // Editor

        #region CommandActions

        /// <summary>
        /// Remove current selection map from list
        /// </summary>
        private void RemoveCurrentItem()
        {
            // With no current item nothing is removed and unsavedChanges is left as it was.
            if (MapItems.CurrentItem == null)
            {
                return;
            }

            MapItems.Remove(MapItems.CurrentItem);
            unsavedChanges = true;
        }

        private void SaveToModel()
        {
            // Notifies subscribers, then clears unsavedChanges whether or not a handler was
            // attached, which disables SaveMapping.
            if (ChangesCommitted != null)
            {
                ChangesCommitted(this, EventArgs.Empty);
            }

            unsavedChanges = false;
        }

        #endregion // CommandActions
    }

    /// <summary>
    /// Import Mapping Configuration VM
    /// </summary>
    public class ImportConfigDlgVM : ParameterMapConfigBaseVM, IModalDlgVM, IRevMapImportParamConfsDlgVM
    {
        #region Properties

        /// <summary>
        /// Is Dialog window open
        /// </summary>
        public bool IsOpen
        {
            get { return PropertyValue(() => IsOpen); }
            set { SetPropertyValue(() => IsOpen, value); }
        }

        /// <summary>
        /// Show Import configuration OK/Cancel
        /// </summary>
        public bool ShowImport
        {
            // Pulsed true then false to show ImportTxt as a message to the user.
            get { return PropertyValue(() => ShowImport); }
            set { SetPropertyValue(() => ShowImport, value); }
        }

        public string ImportTxt
        {
            get { return PropertyValue(() => ImportTxt); }
            set { SetPropertyValue(() => ImportTxt, value); }
        }

        /// <summary>
        /// Dialog title, set by ShowConfiguration from the import file path.
        /// </summary>
        public string Tittle
        {
            get { return PropertyValue(() => Tittle); }
            set { SetPropertyValue(() => Tittle, value); }
        }

        public RelayCommand CloseCommand
        {
            get { return PropertyValue(() => CloseCommand); }
            set { SetPropertyValue(() => CloseCommand, value); }
        }
        #endregion // Property

        #region Commands

        /// <summary>
        /// Check All mapping
        /// </summary>
        public RelayCommand CheckAllCmd
        {
            get;
            private set;
        }
        /// <summary>
        /// Un-Check All mapping
        /// </summary>
        public RelayCommand UnCheckAllCmd
        {
            get;
            private set;
        }
        /// <summary>
        /// Import selected mapping
        /// </summary>
        public RelayCommand ImportSelections
        {
            get;
            private set;
        }
        #endregion // Commands

        #region Own Fields
        /// <summary>
        /// Map loaded from filePath by InitMap and wrapped into modelData by ShowConfiguration.
        /// </summary>
        private ParameterMap pmap;
        private string filePath;
        #endregion // Own Fileds

        /// <summary>
        /// Only stores the inputs; Init runs later from ShowConfiguration once a file is loaded,
        /// because MapItems is built from modelData.
        /// </summary>
        public ImportConfigDlgVM(List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc,
                                 List<SimpleItemVM> remoteSourcesList)
        {
            localParameters = localParams;
            remoteParamFunction = remoteParamFunc;
            this.remoteSourcesList = remoteSourcesList;
        }

        protected override void Init(List<CRevParameterItemVM> localParams, Func<long, List<CRevParameterItemVM>> remoteParamFunc, List<SimpleItemVM> remoteSources)
        {
            LocalParametersSelection = ParameterSelectionVM.LocalParameterSelection(localParams);
            RemoteParametersSelection = ParameterSelectionVM.RemoteParameterSelection(remoteSources, remoteParamFunc);
            MapItems = CreateParameterMapList(modelData.Mapping);
            // Check and uncheck set IsActive on every item, and IsActive decides which items the
            // main model imports.
            CheckAllCmd = new RelayCommand(o =>
            {
                CheckAll();
            }, o => true);
            UnCheckAllCmd = new RelayCommand(o =>
            {
                UncheckAll();
            }, o => true);

            ImportSelections = new RelayCommand(o =>
            {
                ExecuteOKCloseCommand();
            }, o => true);

            CloseCommand = new RelayCommand(o =>
            {
                ExecuteCloseCommand();
            }, o => true);
        }
       
        /// <summary>
        /// ExecuteOKCloseCommand sets 1 and ExecuteCloseCommand sets 2.
        /// </summary>
        public int DialogResult { get; set; }

        /// <summary>
        /// Owner window reference.
        /// </summary>
        public System.Windows.Window HostWindow { get; set; }

        /// <summary>
        /// Becomes true only when ImportSelections closes the dialog with at least one active item;
        /// ShowConfiguration returns it.
        /// </summary>
        public bool Import { get; set; }

       
        #region Commands Functions

        private void CheckAll()
        {
            if (MapItems.SourceCollection == null)
            {
                return;
            }

            foreach (ParameterMapItemVM item in MapItems.SourceCollection)
            {
                item.IsActive = true;
            }
        }

        private void UncheckAll()
        {
            if (MapItems.SourceCollection == null)
            {
                return;
            }

            foreach (ParameterMapItemVM item in MapItems.SourceCollection)
            {
                item.IsActive = false;
            }
        }

        private void ExecuteOKCloseCommand()
        {
            var confirmOnExitVM = this as IConfirmOnExitVM;
            // The check runs only when this object implements IConfirmOnExitVM, and a false answer
            // keeps the dialog open.
            if (confirmOnExitVM != null && !confirmOnExitVM.ConfirmOnOK())
            {
                return;
            }
            
            // Confirming with nothing checked still closes the dialog but leaves Import false, so
            // the caller merges nothing.
            bool atleastOneChecked = MapItems.SourceCollection.Cast<ParameterMapItemVM>().Any(x => x.IsActive);

            if (atleastOneChecked)
            {
                Import = true;
            }
            DialogResult = 1;
            IsOpen = false;
        }

        private void ExecuteCloseCommand()
        {
            var confirmOnExitVM = this as IConfirmOnExitVM;
            // A refused cancel keeps the dialog open; otherwise it closes without touching Import.
            if (confirmOnExitVM != null && !confirmOnExitVM.ConfirmOnCancel())
            {
                return;
            }
            DialogResult = 2;
            IsOpen = false;
        }
        #endregion // Commands Functions


        #region Own Functions
        /// <summary>
        /// Returns false without opening the dialog when the file's format check fails.
        /// </summary>
        public bool ShowConfiguration(string importFilePath)
        {
            filePath = importFilePath;
            if (!InitMap())
            {
                return false;
            }
            if (pmap != null)
            {
                // The loaded map is set up with project domain on the local side and package
                // domain on the remote side, then Init builds the dialog's lists from it.
                ParameterMapConfigData data = new ParameterMapConfigData() { Mapping = pmap, LocalDomain = ParameterDomain.eProject, RemoteDomain = ParameterDomain.ePackage};
                modelData = data;
                Init(localParameters, remoteParamFunction, remoteSourcesList);
            }
            Tittle = (CRevString.localStr(73302, "Import Configuration: ") + " " + filePath);
            // Import is returned straight after this, so the result depends on the dialog having
            // closed by the time the IsOpen setter returns.
            IsOpen = true;
            return Import;
        }

        private bool InitMap()
        {
            pmap = ParameterMap.Create(filePath);

            // A file is accepted only when its Format string equals ParameterMap.Formatting()
            // exactly; otherwise the message is shown and the text cleared again.
            if (!string.Equals(pmap.Format, ParameterMap.Formatting()))
            {
                ImportTxt = CRevString.localStr(34100, "Invalid configuration file format.");
                ShowImport = true;
                ShowImport = false;
                ImportTxt = string.Empty;
                return false;
            }
            return true;
        }

        public void ResetMapping()
        {
            // Leaves Import false, so a later ShowConfiguration reports an import only if the user
            // confirms again.
            MapItems = null;
            Import = false;
        }
        #endregion // Own Functions

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }
    }
}
