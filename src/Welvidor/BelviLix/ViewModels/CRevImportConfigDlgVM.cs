using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

using Autodesk.Revit.DB;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;


using Welvidor.BelviLix.GUI.Interfaces.Markers;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Revit MEP Merge Import parameter configurations dialog VM.
    /// </summary>
    public partial class CRevImportConfigDlgVM : ModalDlgVM, IRevMergeImportParamConfsDlgVM
    {
        /// <summary>
        /// Kept for parameter lookup by resource ID when the preview is built.
        /// </summary>
        private Func<string, Parameter> m_parameterById;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CRevImportConfigDlgVM(// Parameters lookup by recource ID delegate.
                                     Func<string, Parameter> pbyid)
        {
            m_parameterById = pbyid;

            // Initialize VM:
            SetPropertyValue(nameof(this.parameterList), new CRevQuickSelectionListVM(CRevString.localStr(34104, "Parametes")));
            // The parameter list only displays the parameters of the previewed configuration, so
            // inactive items stay visible and cannot be toggled by the user.
            parameterList.FilterActiveItemsInSource = false;
            parameterList.AllowItemToggle = false;

            {
                Action<object> dmy_action = new Action<object>(this.checkAll);
                this.checkAllCmd = new RelayCommand(dmy_action);
            }
            {
                var dmy_action = new System.Action<object>(this.unCheckAll);
                this.unCheckAllCmd = new RelayCommand(dmy_action);
            }
        }


        /// <summary>
        /// List a configuration switches.
        /// </summary>
        public virtual ListCollectionView configurationList => PropertyValue<ListCollectionView>(nameof(this.configurationList));

        /// <summary>
        /// List of all configurable parameters.
        /// </summary>
        public virtual CRevQuickSelectionListVM parameterList => PropertyValue<CRevQuickSelectionListVM>(nameof(this.parameterList));


        /// <summary>
        /// The target parameter name.
        /// </summary>
        public virtual string targetParam { get => PropertyValue<string>(nameof(this.targetParam)); set => SetPropertyValue<string>(nameof(this.targetParam), value); }

        /// <summary>
        /// The target parameter is instance or type.
        /// </summary>
        public virtual bool isTargetParamInstance { get => PropertyValue<bool>(nameof(this.isTargetParamInstance)); set => SetPropertyValue<bool>(nameof(this.isTargetParamInstance), value); }

        // Dialog commands:
        public RelayCommand checkAllCmd { get; set; }
        public RelayCommand unCheckAllCmd { get; set; }


        /// <summary>
        /// Window loaded.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            if (configurationList == null)
                return;

            // Moving to the first item fires CurrentChanged, and the preview is also set
            // explicitly because the loaded window needs a preview even if the current item was
            // already first.
            configurationList.MoveCurrentToFirst();

            // Show information of the currently selected configuration
            SimpleItemVM<CRevParameterConfig> dmy_conf = configurationList.CurrentItem as SimpleItemVM<CRevParameterConfig>;
            setConfigurationPreview(dmy_conf);
        }


        /// <summary>
        /// Open dialog and show data.
        /// </summary>
        /// <param name="confs"> Configurations to show. </param>
        /// <param name="selectedConfs"> Receives the selected configurations. </param>
        public void showConfiguration(CRevParameterConfigs confs, List<CRevParameterConfig> selectedConfs)
        {
            SimpleItemVM<CRevParameterConfig> selected_conf = null;

            // Construct configurations
            SetPropertyValue(nameof(this.configurationList), createConfigurationList(confs));
            // Setting IsOpen shows the dialog and is expected to block until it closes, so
            // DialogResult and the ticks are read only after the user has finished.
            IsOpen = true;

            // Return selected configurations
            selectedConfs.Clear();
            // The output list is cleared first, so a cancelled dialog (any result other than 1)
            // always returns an empty list rather than a stale selection.
            if (DialogResult == 1 && configurationList != null)
            {
                foreach (SimpleItemVM<CRevParameterConfig> dmy_conf in configurationList)
                {
                    // Only ticked items are returned; the null check covers entries in the view
                    // that are not SimpleItemVM<CRevParameterConfig>.
                    if (dmy_conf == null || !dmy_conf.IsActive)
                        continue;

                    selectedConfs.Add(dmy_conf.Attachment);
                }
            }
        }


        /// <summary>
        /// Can execute OK/Apply CLOSE command.
        /// </summary>
        /// <returns> True if can. </returns>
        protected override bool CanExecuteOKCloseCOmmand()
        {
            // OK is enabled only while the dialog is in use and open, and at least one
            // configuration is ticked, so an import with nothing selected cannot be confirmed.
            if (!InUse)
                return false;

            if (!IsOpen)
                return false;

            if (configurationList == null)
                return false;

            foreach (SimpleItemVM<CRevParameterConfig> dmy_selected_conf in configurationList)
            {
                if (dmy_selected_conf != null && dmy_selected_conf.IsActive)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Create configuration list for the selection dialog.
        /// </summary>
        /// <param name="confs"> Configurations to process. </param>
        /// <returns> List represented by ListCollectionView. </returns>
        private ListCollectionView createConfigurationList(CRevParameterConfigs confs)
        {
            ListCollectionView confs_list = null;

            // A null configuration set gives a null view; checkAll, unCheckAll, the window load
            // handler, the OK-close check and showConfiguration then skip the view.
            if (confs == null)
                return null;

            // Create simple item list from configurations
            List<SimpleItemVM<CRevParameterConfig>> conf_items = new List<SimpleItemVM<CRevParameterConfig>>();
            foreach (CRevParameterConfig dmy_conf in confs.items)
            {
                SimpleItemVM<CRevParameterConfig> dmy_item = new SimpleItemVM<CRevParameterConfig>(dmy_conf.name, dmy_conf);
                // Every configuration starts ticked, so OK with no changes imports all of them.
                dmy_item.IsActive = true;

                conf_items.Add(dmy_item);
            }

            confs_list = new ListCollectionView(conf_items);

            // Sort by configuration name
            SortDescription dmy_sort_name = new SortDescription("Text1", ListSortDirection.Ascending);
            confs_list.SortDescriptions.Add(dmy_sort_name);

            // Add selection configuration changed handler
            confs_list.CurrentChanged += onConfigSelectionChanged;

            return confs_list;
        }


        /// <summary>
        /// Configuration selection has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onConfigSelectionChanged(object sender, EventArgs e)
        {
            SimpleItemVM<CRevParameterConfig> dmy_conf = null;
            dmy_conf = configurationList.CurrentItem as SimpleItemVM<CRevParameterConfig>;

            setConfigurationPreview(dmy_conf);
        }


        /// <summary>
        /// Shows the configuration's target parameter and its parameters; with no configuration
        /// the preview is emptied.
        /// </summary>
        private void setConfigurationPreview(SimpleItemVM<CRevParameterConfig> conf)
        {
            List<SimpleItemVM> items = new List<SimpleItemVM>();
            targetParam = string.Empty;
            isTargetParamInstance = false;
            if (conf != null)
            {
                Parameter target = m_parameterById(conf.Attachment.targetId);
                if (target != null)
                {
                    targetParam = target.Definition.Name;
                    isTargetParamInstance = !(target.Element is ElementType);
                }
                else
                {
                    targetParam = conf.Attachment.targetId;
                }

                foreach (CRevParameterConfigItem item in conf.Attachment.items)
                {
                    items.Add(CRevParameterItemVM.create(item, m_parameterById(item.parameterRef)));
                }
            }

            parameterList.SetDataSource(items);
        }


        /// <summary>
        /// Check all function
        /// </summary>
        /// <param name="obj"></param>
        private void checkAll(object obj)
        {
            if (configurationList == null)
                return;

            foreach (SimpleItemVM<CRevParameterConfig> dmy_conf in configurationList)
            {
                // The loop casts each item, so the view must hold only
                // SimpleItemVM<CRevParameterConfig> items; any other item would throw.
                dmy_conf.IsActive = true;
            }
        }


        /// <summary>
        /// Uncheck all function
        /// </summary>
        /// <param name="obj"></param>
        private void unCheckAll(object obj)
        {
            if (configurationList == null)
                return;

            foreach (SimpleItemVM<CRevParameterConfig> dmy_conf in configurationList)
            {
                dmy_conf.IsActive = false;
            }
        }
    }
}
