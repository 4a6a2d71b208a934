/*
 * Builds and manages a checkbox tree of update parameters for four disciplines (ventilation,
 * piping, electrical and schematics) and stores the checked state as a selection. The constructor
 * creates one root item per discipline and fills it with parameter groups and dataset parameter
 * lists. It hooks every node's checked-count event to onCheckedCountChanged, which refreshes that
 * discipline's tab header with its checked leaf count and raises SelectionsChanged. OnWindowLoaded
 * passes a selection path or an empty string to LoadSelection, then recounts every root. On OK,
 * ConfirmOnOK decides whether to save to the file named in selectionsVm or to the shared in-memory
 * string. For saving, selections() and selectedItems turn the checked nodes into a serializable
 * tree, and setSelectedItems matches such a tree back onto the nodes by id.
 */
using Welvidor.BelviLix.Common.Data.Serialization.Selection;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model class for window view, which displays a tree of BelviLix object parameters names
    /// grouped by categories. It allows to manage selections done in the categories tree
    /// and to save info about them to file.
    /// </summary>
    internal partial class CRevUpdateParametersVM : WindowVM, IRevSelectionApplicableVM, Welvidor.WPFAPI.ViewModels.Interfaces.IConfirmOnExitVM
    {
        #region PROPERTIES

        /// <summary>
        /// Elements selection range.
        /// </summary>
        public int range
        {
            get => PropertyValue<int>();
            set
            {
                SetPropertyValue(value);
                // The value is stored first and SelectionsChanged is raised afterwards, so
                // listeners react to a range change the same way as to a checkbox change. Because
                // of this, the constructor's range = 1 also raises the event.
                SelectionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// If true, hovering the mouse over an element will preselect the element.
        /// </summary>
        public virtual bool preselectionEnabled { get => PropertyValue<bool>(); set => SetPropertyValue(value); }

        #endregion
        #region MEMBERS

        /// <summary>
        /// Command for executing the check all categories option.
        /// </summary>
        public RelayCommand checkAllCmd
        {
            get { return m_checkAllCmd; }
            set { m_checkAllCmd = value; }
        }

        /// <summary>
        /// Command for executing the check none categories option.
        /// </summary>
        public RelayCommand checkNoneCmd
        {
            get { return m_checkNoneCmd; }
            set { m_checkNoneCmd = value; }
        }

        /// <summary>
        /// ViewModel for the tree view of available parameters
        /// </summary>
        public virtual TreeVM allUpdateChoices { get => PropertyValue<TreeVM>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Tree item that represents ventilation in the parameters tree.
        /// </summary>
        public TreeItemVM ventilationUpdateChoices
        {
            get => m_ventilationUpdateChoices;
            set => m_ventilationUpdateChoices = value;
        }

        /// <summary>
        /// Tree item that represents piping in the available parameters tree.
        /// </summary>
        public TreeItemVM pipingUpdateChoices
        {
            get => m_pipingUpdateChoices;
            set => m_pipingUpdateChoices = value;
        }

        /// <summary>
        /// Tree item that represents electrical in the parameters tree.
        /// </summary>
        public TreeItemVM electricalUpdateChoices
        {
            get => m_electricalUpdateChoices;
            set => m_electricalUpdateChoices = value;
        }

        /// <summary>
        /// Tree item that represents electrical schematics in the parameters tree.
        /// </summary>
        public TreeItemVM schematicsUpdateChoices
        {
            get => m_schematicsUpdateChoices;
            set => m_schematicsUpdateChoices = value;
        }

        /// <summary>
        /// ViewModel that handles selections.
        /// </summary>
        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty(IsNested = true)]
        public virtual CRevSelectionManagerVM selectionsVm { get => PropertyValue<CRevSelectionManagerVM>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Ventialation tab header text.
        /// </summary>
        public virtual string tabHeaderVen { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Piping tab header text.
        /// </summary>
        public virtual string tabHeaderPipe { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Electrical tab header text.
        /// </summary>
        public virtual string tabHeaderElec { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Schematics tab header text.
        /// </summary>
        public virtual string tabHeaderSchem { get => PropertyValue<string>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Disciplines list.
        /// </summary>
        public List<Tuple<DisciplineEnum, int>> disciplineList
        {
            get => m_disciplineList;
            set => m_disciplineList = value;
        }

        #endregion
        #region EVENTS

        /// <summary>
        /// Raised with this view model as sender and empty args in three cases: the range changes,
        /// a tree node's checked count changes while InUse is true, or selectionsVm raises
        /// PropertyChanged.
        /// </summary>
        public virtual event EventHandler SelectionsChanged;

        #endregion
        #region METHODS

        /// <summary>
        /// C-Tor for CRevUpdateParametersVM.
        /// </summary>
        /// <param name="rdocument">Revit document.</param>
        public CRevUpdateParametersVM(CRevDocument rdocument) : base(Properties.Resources.localResManager)
        {
            // Must be stored first. availableOptions below reaches createDatasetParametersList,
            // which reads m_rdocument.isSimplifiedDpCalculationEnabled, so building the tree
            // before this assignment would dereference a null field.
            m_rdocument = rdocument;

            // Available options
            allUpdateChoices ??= new TreeVM(CRevString.localStr(CRevConstString.STR_UPDATE_TAB_AVAILABLE_OPTIONS, "Available options"));
            // The root TreeVM has to exist before these calls because createTreeItem passes
            // allUpdateChoices to every TreeItemVM it makes. Each discipline root gets an id equal
            // to its DisciplineEnum value, which onCheckedCountChanged and
            // updateTabCheckedNodesCount cast back to pick the tab header.
            ventilationUpdateChoices = availableOptions("Ventilation", DisciplineEnum.Ventilation);
            pipingUpdateChoices = availableOptions("Piping", DisciplineEnum.Piping);
            electricalUpdateChoices = availableOptions("Electrical", DisciplineEnum.Electrical);
            schematicsUpdateChoices = availableOptions("Schematics", DisciplineEnum.Schematics);
            // Roots are added in the order ventilation, piping, electrical, schematics.
            // OnWindowLoaded walks allUpdateChoices.Items to recount each of them.
            allUpdateChoices.Items.Add(ventilationUpdateChoices);
            allUpdateChoices.Items.Add(pipingUpdateChoices);
            allUpdateChoices.Items.Add(electricalUpdateChoices);
            allUpdateChoices.Items.Add(schematicsUpdateChoices);

            // checkAllCmd and checkNoneCmd ignore the command parameter they receive.
            checkAllCmd = new RelayCommand(checkAllDisciplines);
            checkNoneCmd = new RelayCommand(unCheckAllDisciplines);
            // The command parameter is handed to onCheckedCountChanged as its sender and cast to
            // TreeItemVM there, so the view must bind a tree item as the parameter.
            allDisciplinesCheckedChangedCmd = new RelayCommand(item => onCheckedCountChanged(item, EventArgs.Empty));

            // A new manager is only created when no value is held yet. The properties set below
            // apply to whichever instance is present.
            selectionsVm ??= new CRevSelectionManagerVM(Properties.Resources.localResManager)
            {
                SelectionTypeDescription = CRevString.localStr(CRevConstString.STR_UPDATE_SELECTION_TYPE_TITLE_STR, "Update selection")
            };
            selectionsVm.SelectionTypeId = (int)eSelectionType.UpdateSelection;
            selectionsVm.SelectionFileKeyWord = CRevConstString.STR_UPDATE_SELECTION_FILE_TYPE_KEYWORD;
            // Every property change on the selection manager is forwarded as SelectionsChanged
            // through onSelectionsChanged.
            selectionsVm.PropertyChanged += onSelectionsChanged;
            selectionsVm.resetSaveParams();

            // These initial headers carry no count. setTabHeaderText later replaces each one with
            // a label plus the checked leaf count in parentheses.
            tabHeaderVen = CRevString.localStr(CRevConstString.STR_BUTTON_VENTILATION, "Ventilation");
            tabHeaderPipe = CRevString.localStr(CRevConstString.STR_BUTTON_PIPING, "Piping");
            tabHeaderElec = CRevString.localStr(CRevConstString.STR_BUTTON_ELECTRICAL, "Electrical");
            tabHeaderSchem = CRevString.localStr(CRevConstString.STR_BUTTON_SCHEMATICS, "Schematics");

            // Set through the property setter, so SelectionsChanged fires once here. selections()
            // later stores this default value 1 as 2.
            range = 1;
        }

        /// <summary>
        /// With a non-empty path the selection is written to that file. With a null or empty path
        /// it is serialized into the static m_selectionXml string instead. Both cases return the
        /// serializer's overall success flag.
        /// </summary>
        public virtual bool SaveSelection(string selFilePath)
        {
            // The selection is built from the current checks before the path is examined, so both
            // save targets get the same content.
            CRevUpdateParametersSelections confItems = selections();
            CRevOperationResult result = default;

            if (!string.IsNullOrEmpty(selFilePath))
            {
                result = CRevSerializationUtils.saveToFile(confItems.GetSerializer(), confItems, selFilePath);
                if (!result.isOverallSuccess)
                {
                    // On a failed file save the error flag is set and immediately cleared, so it
                    // is raised once for the view and not left set. The method then returns false.
                    selectionsVm.ShowSaveError = true;
                    selectionsVm.ShowSaveError = false;

                    return false;
                }
            }
            else
            {
                // m_selectionXml is static, so this text is shared by every instance and is
                // overwritten by each empty-path save.
                result = CRevSerializationUtils.saveToString(confItems.GetSerializer(), confItems, ref m_selectionXml);
            }

            return result.isOverallSuccess;
        }

        #region IConfirmOnExitVM

        /// <summary>
        /// <see cref="Interfaces.IConfirmOnOkVM"/>
        /// </summary>
        public virtual bool ConfirmOnOK()
        {
            // When the manager reports that its save button can run, a warning is raised with the
            // same set-then-clear toggle, and WarningResult is read afterwards. Cancel returns
            // false, and Yes saves to the path in TextField and returns that save's success. Any
            // other answer, such as No, falls through to return true without saving.
            if (selectionsVm.CanExecuteSaveButtonCommand())
            {
                selectionsVm.ShowSaveWarning = true;
                selectionsVm.ShowSaveWarning = false;

                if (selectionsVm.WarningResult == MessageBoxResult.Cancel)
                {
                    return false;
                }
                else if (selectionsVm.WarningResult == MessageBoxResult.Yes)
                {
                    return SaveSelection(selectionsVm.TextField);
                }
            }
            else
            {
                // When no file save is possible, the selection is still serialized to the shared
                // string, and that result decides whether OK succeeds.
                return SaveSelection(string.Empty);
            }

            return true;
        }

        /// <summary>
        /// <see cref="Interfaces.IConfirmOnCancelVM"/>
        /// </summary>
        public virtual bool ConfirmOnCancel()
        {
            // Closing by cancel is never blocked, and nothing is saved on this path.
            return true;
        }
        #endregion IConfirmOnExitVM

        /// <summary>
        /// Return the root node for a discipline check tree.
        /// </summary>
        /// <param name="discipline">Discipline</param>
        /// <returns>Root tree node.</returns>
        public TreeItemVM getUpdateChoicesRoot(DisciplineEnum discipline)
        {
            // Any value outside the four disciplines gives null, so callers must check the result
            // before using it.
            switch (discipline)
            {
                case DisciplineEnum.Ventilation:
                    return ventilationUpdateChoices;
                case DisciplineEnum.Piping:
                    return pipingUpdateChoices;
                case DisciplineEnum.Electrical:
                    return electricalUpdateChoices;
                case DisciplineEnum.Schematics:
                    return schematicsUpdateChoices;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Built on the first call and reused afterwards. A list assigned through disciplineList
        /// beforehand is returned unchanged instead, and the pairs are kept exactly as written
        /// here.
        /// </summary>
        public List<Tuple<DisciplineEnum, int>> getDisciplineList()
        {
            if (disciplineList == null)
            {
                disciplineList = new List<Tuple<DisciplineEnum, int>>();
                disciplineList.Add(Tuple.Create(DisciplineEnum.Ventilation, 1));
                disciplineList.Add(Tuple.Create(DisciplineEnum.Piping, 2));
                disciplineList.Add(Tuple.Create(DisciplineEnum.Electrical, 8));
                disciplineList.Add(Tuple.Create(DisciplineEnum.Schematics, 16));
            }
            return disciplineList;
        }

        /// <summary>
        /// Create a list of available parameter groups. Different elements for ventilation and
        /// piping trees.
        /// </summary>
        /// <param name="discipline">Discipline we are creating list for.</param>
        /// <param name="parentItem">Parent tree item.</param>
        /// <returns>The parameter groups list.</returns>
        public List<TreeItemVM> createParameterGroupsList(DisciplineEnum discipline, TreeItemVM parentItem)
        {
            List<TreeItemVM> paramGroups = null;

            paramGroups = new List<TreeItemVM>();

            // Each discipline gets its own fixed set of groups, each with the node id given as the
            // third argument. Schematics has no case, so it gets only the two dataset groups added
            // after the switch. Ids must stay distinct among siblings because setSelectedItems
            // restores saved checks by matching ids within one level.
            switch (discipline)
            {
                // Add ventilation specific parameters
                case DisciplineEnum.Ventilation:
                    {
                        // Ventilation is the only discipline that gets the Surface areas group,
                        // with id 6.
                        var treeItem = createTreeItem(parentItem, CRevString.localStr(62703, "Surface areas"), 6);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62704, "Insulation"), 2);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62706, "System code"), 3);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62708, "Elevation"), 4);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62756, "Symbol attributes(Generic Models)"), 5);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(71120, "Object ID"), 13);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74182, "Status code description"), 15);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(73000, "Selection area"), 17);
                        paramGroups.Add(treeItem);
                    }
                    break;
                case DisciplineEnum.Piping:
                    {
                        // Piping alone adds the floor heating loop length group (id 8) and the
                        // valve equivalent length group (id 16).
                        var treeItem = createTreeItem(parentItem, CRevString.localStr(62704, "Insulation"), 2);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62706, "System code"), 3);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62708, "Elevation"), 4);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62756, "Symbol attributes(Generic Models)"), 5);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(71120, "Object ID"), 13);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62707, "Product code instance"), 20);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62797, "Floor heating loop length"), 8);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74182, "Status code description"), 15);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(73000, "Selection area"), 17);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74362, "Valve equivalent length (including valve- and actuator type)"), 16);
                        paramGroups.Add(treeItem);
                    }
                    break;

                // Electrical specific parameters
                case DisciplineEnum.Electrical:
                    {
                        // Electrical has no insulation or system code groups. It adds border
                        // arrow, power, connection and assembly groups instead.
                        var treeItem = createTreeItem(parentItem, CRevString.localStr(62708, "Elevation"), 4);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62756, "Symbol attributes(Generic Models)"), 5);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74157, "Border Arrow"), 14);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(71120, "Object ID"), 13);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62707, "Product code instance"), 20);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62788, "Circuit power"), 7);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74694, "Total ELV system power"), 18);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74696, "Total number of connections"), 19);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62789, "Assembly data"), 9);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74182, "Status code description"), 15);
                        paramGroups.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(73000, "Selection area"), 17);
                        paramGroups.Add(treeItem);
                        // Cable and circuit data is the only group here with its own child list.
                        // Its six options are built with this group as their parent before being
                        // attached to it.
                        treeItem = createTreeItem(parentItem, CRevString.localStr(69876, "Cable and circuit data"), 12);
                        var cableAndCircuitOptions = createcableAndCircuitOptionList(discipline, treeItem);
                        treeItem.SetNodes(cableAndCircuitOptions);
                        paramGroups.Add(treeItem);
                    }
                    break;
            }

            // Parameters from different datasets
            var typeParameters = createTreeItem(parentItem, CRevString.localStr(62702, "Type parameters from dataset"), 1);
            // The type parameter group is added unconditionally. For a non-instance list,
            // createDatasetParametersList returns at least User code for every discipline.
            var datasetOptions = createDatasetParametersList(discipline, typeParameters, false);
            typeParameters.SetNodes(datasetOptions);
            paramGroups.Add(typeParameters);

            var instanceParameters = createTreeItem(parentItem, CRevString.localStr(62705, "Instance parameters from dataset"), 11);
            var instanceDatasetOptions = createDatasetParametersList(discipline, instanceParameters, true);
            // The instance group is kept only when it has children. For example, ventilation with
            // the simplified pressure drop flag off yields an empty instance list, so its tree
            // ends with the type parameter group. Schematics never gets an instance group at all.
            if (instanceDatasetOptions != null && instanceDatasetOptions.Count > 0)
            {
                instanceParameters.SetNodes(instanceDatasetOptions);
                paramGroups.Add(instanceParameters);
            }

            return paramGroups;
        }

        /// <summary>
        /// Create a list of available dataset parameters
        /// different elements for ventilation and piping trees.
        /// </summary>
        /// <param name="discipline">Discipline</param>
        /// <param name="parentItem">Parent tree item</param>
        /// <param name="isInstance">Instance parameters</param>
        /// <returns>Available dataset parameters.</returns>
        public List<TreeItemVM> createDatasetParametersList(DisciplineEnum discipline, TreeItemVM parentItem, bool isInstance)
        {
            // isSDPTrue is fixed at true, so the test below passes exactly when the document's
            // isSimplifiedDpCalculationEnabled is true.
            bool isSDPTrue = true;
            TreeItemVM treeItem = null;
            List<TreeItemVM> datasetParams = new List<TreeItemVM>();

            if (isInstance)
            {
                // The override pressure drop items exist only for ventilation (id 1001) and piping
                // (id 1002), and only while that flag is set. Electrical and schematics are
                // unaffected by the flag.
                if (m_rdocument.isSimplifiedDpCalculationEnabled == isSDPTrue)
                {
                    switch (discipline)
                    {
                        case DisciplineEnum.Ventilation:
                            treeItem = createTreeItem(parentItem, CRevString.localStr(62755, "Override ventilation pressure drop"), 1001);
                            datasetParams.Add(treeItem);
                            break;
                        case DisciplineEnum.Piping:
                            treeItem = createTreeItem(parentItem, CRevString.localStr(62753, "Override piping pressure drop"), 1002);
                            datasetParams.Add(treeItem);
                            break;
                    }
                }

                // These instance items do not depend on the flag. Piping always gets the domestic
                // water device flow item and electrical always gets three system items, so an
                // electrical instance list is never empty.
                if (discipline == DisciplineEnum.Piping)
                {
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62745, "Domestic water device flow"), 1003);
                    datasetParams.Add(treeItem);
                }
                else if (discipline == DisciplineEnum.Electrical)
                {
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62777, "System"), 29);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62779, "Installation code"), 30);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(71262, "System classifcation code"), 31);
                    datasetParams.Add(treeItem);
                }

            }
            else
            {
                // Every discipline's type list starts with User code. Schematics then adds only a
                // plain Description, while the other three share a common block and then branch.
                treeItem = createTreeItem(parentItem, CRevString.localStr(62738, "User code"), 1);
                datasetParams.Add(treeItem);

                if (discipline == DisciplineEnum.Schematics)
                {
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62740, "Description"), 2);
                    datasetParams.Add(treeItem);
                }
                else
                {
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62741, "Description of product"), 2);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62743, "Description of type"), 25);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62765, "Weight"), 23);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62761, "Manufacturer article number"), 24);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62762, "Manufacturer"), 10);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62763, "URL"), 12);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62764, "Product code"), 11);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62742, "National code"), 3);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62744, "Pv-values"), 4);
                    datasetParams.Add(treeItem);
                    treeItem = createTreeItem(parentItem, CRevString.localStr(62782, "Default installation level"), 20);
                    datasetParams.Add(treeItem);

                    // Ventilation and piping add two more items. Electrical adds its own sixteen,
                    // including Default installation code with the same id 18, and the two
                    // branches are never taken together.
                    if (discipline == DisciplineEnum.Ventilation || discipline == DisciplineEnum.Piping)
                    {
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62778, "Default installation code"), 18);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62785, "Limits of the flow control devices"), 22);
                        datasetParams.Add(treeItem);
                    }
                    else if (discipline == DisciplineEnum.Electrical)
                    {
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62746, "IP class"), 5);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62748, "Exe class"), 6);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62750, "Voltage"), 7);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62752, "Active power"), 8);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62754, "Cos Phi"), 9);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62770, "Number of poles"), 15);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62772, "Light source"), 13);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62774, "Wire adjustment (to the edge of the symbol)"), 16);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62776, "Default system"), 17);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62778, "Default installation code"), 18);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62780, "Running index amount"), 19);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(62784, "Default operation area"), 21);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(66614, "Flux"), 14);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74690, "Attenuation values"), 28);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74692, "ELV system power"), 27);
                        datasetParams.Add(treeItem);
                        treeItem = createTreeItem(parentItem, CRevString.localStr(74682, "Number of connections"), 26);
                        datasetParams.Add(treeItem);
                    }
                }
            }

            // The finished list is reordered with List.Sort using TreeItemVM's default comparer,
            // so the displayed order need not follow the insertion order above. Group lists and
            // the cable and circuit list are not sorted.
            datasetParams.Sort();
            return datasetParams;
        }

        /// <summary>
        /// Create a list of available Cable And Circuit Data Options for Electrical Diciplene.
        /// </summary>
        /// <param name="discipline">Discipline we are creating list for.</param>
        /// <param name="parentItem">Parent tree item.</param>
        /// <returns>The parameter groups list.</returns>
        public List<TreeItemVM> createcableAndCircuitOptionList(DisciplineEnum discipline, TreeItemVM parentItem)
        {
            TreeItemVM treeItem = null;
            List<TreeItemVM> cableAndCircuitOption = new List<TreeItemVM>();

            // These items stay in insertion order, so Installation and reference method is shown
            // first even though its id, 10, is the largest of the six.
            treeItem = createTreeItem(parentItem, CRevString.localStr(62793, "Installation and reference method"), 10);
            cableAndCircuitOption.Add(treeItem);
            treeItem = createTreeItem(parentItem, CRevString.localStr(69820, "Circuit numbers and IDs"), 1);
            cableAndCircuitOption.Add(treeItem);
            treeItem = createTreeItem(parentItem, CRevString.localStr(69822, "Cable packets"), 2);
            cableAndCircuitOption.Add(treeItem);
            treeItem = createTreeItem(parentItem, CRevString.localStr(69824, "Supply cable lengths"), 3);
            cableAndCircuitOption.Add(treeItem);
            treeItem = createTreeItem(parentItem, CRevString.localStr(69826, "Wire data"), 4);
            cableAndCircuitOption.Add(treeItem);
            treeItem = createTreeItem(parentItem, CRevString.localStr(69828, "Longest branch lengths"), 5);
            cableAndCircuitOption.Add(treeItem);

            return cableAndCircuitOption;

        }

        public RelayCommand allDisciplinesCheckedChangedCmd
        {
            get { return m_allDisciplinesCheckedChangedCmd; }
            set { m_allDisciplinesCheckedChangedCmd = value; }
        }
        #region OVERRIDES
        public override void OnWindowLoaded()
        {
            // The saved selection is read only from a path that the selection manager accepts for
            // loading. Otherwise LoadSelection receives an empty string.
            string selectionXml = selectionsVm.IsFilePathValidForLoad ? selectionsVm.TextField : "";
            LoadSelection(selectionXml);

            // Called after LoadSelection so that the reset also covers any changes made while
            // loading.
            selectionsVm.ResetPendingSelectionsStatus();

            // Each discipline root is recounted explicitly, so all four tab headers show correct
            // counts even where onCheckedCountChanged ignored changes because InUse was false.
            foreach (TreeItemVM item in allUpdateChoices.Items)
            {
                updateTabCheckedNodesCount(item);
            }

            base.OnWindowLoaded();
        }
        #endregion // OVERRIDES
        #endregion
        #region COMMAND METHODS

        /// <summary>
        /// Create available options tree for individual discipline
        /// </summary>
        /// <param name="disciplineText"></param>
        /// <param name="discipline"></param>
        /// <returns>Parameter item</returns>
        private TreeItemVM availableOptions(String disciplineText, DisciplineEnum discipline)
        {
            TreeItemVM departmentTreeItem = null;
            // The root has no parent, and its id is the discipline's enum value.
            // onCheckedCountChanged casts that id back, so this mapping must hold for the tab
            // headers to update. The root is created before its children because each child takes
            // it as parentItem.
            departmentTreeItem = createTreeItem(null, disciplineText, (int)(discipline));
            departmentTreeItem.SetNodes(createParameterGroupsList(discipline, departmentTreeItem));
            return departmentTreeItem;
        }

        /// <summary>
        /// Create tree item. Event handler is set to add event handling in pcl library
        /// tree viewmodel.
        /// </summary>
        /// <param name="parentItem">Parent node (can be null if root node).</param>
        /// <param name="text">Display text for the tree node.</param>
        /// <param name="id">Node id.</param>
        /// <returns>Tree node item.</returns>
        private TreeItemVM createTreeItem(TreeItemVM parentItem, String text, int id)
        {
            TreeItemVM treeItem = null;

            // Every node shares allUpdateChoices as its tree and subscribes to
            // CheckedNodeCountChanged, so a change anywhere in a discipline branch reaches
            // onCheckedCountChanged.
            treeItem = new TreeItemVM(allUpdateChoices, parentItem, text, id);

            treeItem.CheckedNodeCountChanged += onCheckedCountChanged;
            return treeItem;
        }

        /// <summary>
        /// Select all disciplines.
        /// </summary>
        /// <param name="buttonObj">Unused.</param>
        public void checkAllDisciplines(object buttonObj)
        {
            // Each discipline is checked depth-first with checkBranch, which sets every node
            // explicitly rather than relying on any cascade inside TreeItemVM.
            checkBranch(ventilationUpdateChoices, @checked: true);
            checkBranch(pipingUpdateChoices, @checked: true);
            checkBranch(electricalUpdateChoices, @checked: true);
            checkBranch(schematicsUpdateChoices, @checked: true);
        }

        /// <summary>
        /// Unseletc all disciplines.
        /// </summary>
        /// <param name="buttonObj">Unused.</param>
        public void unCheckAllDisciplines(object buttonObj)
        {
            // Only the four roots are set here. Whether their children follow is left to
            // TreeItemVM's own IsChecked handling.
            ventilationUpdateChoices.IsChecked = false;
            pipingUpdateChoices.IsChecked = false;
            electricalUpdateChoices.IsChecked = false;
            schematicsUpdateChoices.IsChecked = false;
        }

        /// <summary>
        /// Handler for event that occurs when the amount of checked tree item children change.
        /// </summary>
        /// <param name="sender">TreeItemVM.</param>
        /// <param name="e">Unused.</param>
        public void onCheckedCountChanged(object sender, EventArgs e)
        {
            TreeItemVM treeItem;
            TreeItemVM discipline = null;

            // Changes are ignored while InUse is false. OnWindowLoaded recounts every root to make
            // up for any that were missed.
            if (!InUse)
            {
                return;
            }

            // The sender must be a TreeItemVM or this cast throws. That includes the parameter
            // passed in by allDisciplinesCheckedChangedCmd.
            treeItem = (TreeItemVM)sender;

            // Walk up to root node and set the tab header text
            discipline = treeItem.FindRootNode();
            // The root's id is its DisciplineEnum value, so a check change anywhere under the
            // piping branch updates only tabHeaderPipe. SelectionsChanged is raised afterwards.
            setTabHeaderText((DisciplineEnum)discipline.Id);
            onSelectionsChanged(sender, e);
        }

        /// <summary>
        /// Set every child below the parent node specified in item to specified checked state.
        /// </summary>
        /// <param name="item">Parent whose children we are going to set to checked.</param>
        /// <param name="checked">True if child items should be set to yes.</param>
        public static void checkBranch(TreeItemVM item, bool @checked)
        {
            TreeItemVM childItem = null;

            // Each parent is set before its children. The trees built here are at most two levels
            // deep under a discipline root, so the recursion stays shallow.
            item.IsChecked = @checked;

            // Go thru all nodes recursively.
            foreach (TreeItemVM child in item.Nodes)
            {
                childItem = (TreeItemVM)child;
                checkBranch(childItem, @checked);
            }
        }

        /// <summary>
        /// Find a tree node based on its id.
        /// </summary>
        /// <param name="parent">Parent node</param>
        /// <param name="nodeId">Id we are looking for.</param>
        /// <returns>Found tree item.</returns>
        public static TreeItemVM findNode(TreeItemVM parent, int nodeId)
        {
            TreeItemVM item = null;

            // Only direct children are searched, not deeper levels. The first child with a
            // matching id is returned, and null is returned when no direct child matches.
            foreach (TreeItemVM childItem in parent.Nodes)
            {
                item = childItem;
                if (item.Id == nodeId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Set the label on the tab header. Gather the selection count from
        /// differnet lists for the appropriate discipline and display it in the
        /// tab header for the discipline.
        /// </summary>
        /// <param name="discipline">Discipline.</param>
        private void setTabHeaderText(DisciplineEnum discipline)
        {
            int selectionCount = 0;

            // The count is the root's CheckedLeafNodeCount, so only leaves are counted; for
            // example, three checked dataset items under piping give a header like Piping (3). A
            // null root leaves the count at 0, and a discipline outside the four cases leaves
            // every header unchanged.
            switch (discipline)
            {
                case DisciplineEnum.Ventilation:
                    if (ventilationUpdateChoices != null)
                    {
                        selectionCount = ventilationUpdateChoices.CheckedLeafNodeCount;
                    }
                    tabHeaderVen = CRevString.localStr(62710, "Ventilation") + " (" + selectionCount + ")";
                    break;
                case DisciplineEnum.Piping:
                    if (pipingUpdateChoices != null)
                    {
                        selectionCount = pipingUpdateChoices.CheckedLeafNodeCount;
                    }
                    tabHeaderPipe = CRevString.localStr(62712, "Piping") + " (" + selectionCount + ")";
                    break;
                case DisciplineEnum.Electrical:
                    if (electricalUpdateChoices != null)
                    {
                        selectionCount = electricalUpdateChoices.CheckedLeafNodeCount;
                    }
                    tabHeaderElec = CRevString.localStr(62714, "Electrical") + " (" + selectionCount + ")";
                    break;
                case DisciplineEnum.Schematics:
                    if (schematicsUpdateChoices != null)
                    {
                        selectionCount = schematicsUpdateChoices.CheckedLeafNodeCount;
                    }
                    tabHeaderSchem = CRevString.localStr(62766, "Schematics") + " (" + selectionCount + ")";
                    break;
            }
        }

        /// <summary>
        /// Walk up to root node and initiate counting of checked nodes for each leaf.
        /// Counting is initiated from root node in order to avoid having to walk thru
        /// all leafs in each node.
        /// </summary>
        /// <param name="item">Item we are counting selected checkbox for.</param>
        private void updateTabCheckedNodesCount(TreeItemVM item)
        {
            TreeItemVM rootNode = null;

            // Whatever node is passed, counting is started on its root, and the header is then
            // rebuilt from the root's id.
            rootNode = item.FindRootNode();
            rootNode.UpdateCheckedLeafNodesCount();
            setTabHeaderText((DisciplineEnum)rootNode.Id);
        }

        /// <summary>
        /// Get the selection object based on check selections.
        /// </summary>
        /// <returns>Selections.</returns>
        private CRevUpdateParametersSelections selections()
        {
            var retItems = new CRevUpdateParametersSelections();

            // Selection range
            if (range != 1)
            {
                retItems.range = range;
            }
            else
            {
                retItems.range = 2;
            }

            // Each discipline's checked subtree is collected starting from its root. The root
            // itself is not included, only its checked descendants.
            retItems.pipingItems = selectedItems(pipingUpdateChoices);
            retItems.ventilationItems = selectedItems(ventilationUpdateChoices);
            retItems.elecItems = selectedItems(electricalUpdateChoices);
            retItems.schematicItems = selectedItems(schematicsUpdateChoices);

            return retItems;
        }

        #endregion // COMMAND METHODS
        #region helper
        private void onSelectionsChanged(object sender, EventArgs e)
        {
            // Re-raised with this view model as sender and empty args, whatever the original
            // sender and args were.
            SelectionsChanged?.Invoke(this, EventArgs.Empty);
        }

        private List<SelectionItemTree> selectedItems(TreeItemVM treeItemVm)
        {
            SelectionItemTree itemTree = null;
            TreeItemVM childItem = null;

            var items = new List<SelectionItemTree>();

            // Only a checked child is saved and descended into, so a checked item below an
            // unchecked parent is left out. A saved child with no checked nodes gets an empty
            // Items list.
            if (treeItemVm.Nodes != null && treeItemVm.Nodes.Count > 0)
            {
                foreach (TreeItemVM child in treeItemVm.Nodes)
                {
                    childItem = (TreeItemVM)child;

                    //save only checked nodes
                    if (childItem.IsChecked == true)
                    {
                        // Ids are written as strings, which setSelectedItems later compares
                        // against Id.ToString().
                        itemTree = new SelectionItemTree(childItem.Id.ToString(), childItem.Text1);
                        itemTree.Items = selectedItems(childItem);
                        items.Add(itemTree);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Set selected items.
        /// </summary>
        /// <param name="confItems">Selected items.</param>
        /// <param name="vmItems">View items.</param>
        private bool setSelectedItems(List<SelectionItemTree> confItems, List<TreeItemVM> vmItems)
        {
            TreeItemVM treeItemVm = null;
            bool retBool = false;

            // Returns false when either list is null or empty, or when no saved id matches a node
            // at this level. Results of the deeper recursive calls do not affect the return value.
            if (confItems != null && confItems.Count > 0)
            {
                if (vmItems != null && vmItems.Count > 0)
                {
                    foreach (SelectionItemTree itemTree in confItems)
                    {
                        foreach (TreeItemVM child in vmItems)
                        {
                            treeItemVm = (TreeItemVM)child;
                            // Every view node whose id string equals the saved id is matched, and
                            // saved ids with no match are ignored. A matched node with children is
                            // not checked itself; instead, its saved children are applied to its
                            // nodes. A matched leaf is checked directly; for example, a saved
                            // ventilation entry with id 17 checks the Selection area leaf.
                            if (treeItemVm.Id.ToString().Equals(itemTree.Id))
                            {
                                if (treeItemVm.Nodes != null && treeItemVm.Nodes.Count > 0)
                                {
                                    setSelectedItems(itemTree.Items, treeItemVm.Nodes);
                                }
                                else
                                {
                                    treeItemVm.IsChecked = true;
                                }

                                retBool = true;
                            }
                        }
                    }
                }
            }

            return retBool;
        }
        #endregion
        #region FIELDS
        /// <summary>
        /// Source of the simplified pressure drop flag, which decides whether the override pressure
        /// drop items appear in the instance lists.
        /// </summary>
        private CRevDocument m_rdocument;
        /// <summary>
        /// Static, so the selection serialized by an empty-path save is shared by all instances of
        /// this view model and outlives any single instance.
        /// </summary>
        static string m_selectionXml;


        private RelayCommand m_checkAllCmd;
        private RelayCommand m_checkNoneCmd;
        private TreeItemVM m_ventilationUpdateChoices;
        private TreeItemVM m_pipingUpdateChoices;
        private TreeItemVM m_electricalUpdateChoices;
        private TreeItemVM m_schematicsUpdateChoices;
        /// <summary>
        /// Stays null until getDisciplineList builds it or a list is assigned through
        /// disciplineList.
        /// </summary>
        private List<Tuple<DisciplineEnum, int>> m_disciplineList = null;
        private RelayCommand m_allDisciplinesCheckedChangedCmd;

        #endregion
    }
}
