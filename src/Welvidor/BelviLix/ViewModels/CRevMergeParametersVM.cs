using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

using Autodesk.Revit.DB;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;

using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Data.Serialization.Selection;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Revit BelviLix merge parameters VM.
    /// </summary>
    public class CRevMergeParametersVM : WindowVM, IRevSelectionApplicableVM, IConfirmOnExitVM
    {
        private CRevParameterConfigs m_configs;
        private static string sm_selectionXml;

        /// <summary>
        /// Constructor.
        /// </summary>
        static CRevMergeParametersVM()
        {
            // Nothing to do.
        }


        /// <summary>
        /// List a configuration switches.
        /// </summary>
        public virtual ListCollectionView configurations => PropertyValue<ListCollectionView>(nameof(this.configurations));


        /// <summary>
        /// Selection manager.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public virtual CRevSelectionManagerVM selectionsVm
        {
            get
            {
                return PropertyValue<CRevSelectionManagerVM>(nameof(selectionsVm));
            }

            set
            {
                SetPropertyValue(nameof(selectionsVm), value);
            }
        }


        /// <summary>
        /// Range Selection VM.
        /// </summary>
        public virtual CRevRangeVM rangeVm { get => PropertyValue<CRevRangeVM>(nameof(this.rangeVm)); set => SetPropertyValue<CRevRangeVM>(nameof(this.rangeVm), value); }


        /// <summary>
        /// Check all command.
        /// </summary>
        public RelayCommand checkAllCommand { get; set; }

        /// <summary>
        /// Uncheck all command.
        /// </summary>
        public RelayCommand unCheckAllCommand { get; set; }

        /// <summary>
        /// Command to populate collection view with user input values. Sets the 
        /// levels and configurations collection views depending on what is selected.
        /// </summary>
        public RelayCommand updateCommand { get; set; }

        /// <summary>
        /// Event called when the selection configuration has changed.
        /// </summary>
        public virtual event EventHandler SelectionsChanged;


        /// <summary>
        /// Load selected selections from file.
        /// </summary>
        /// <param name="selFilePath"> Selection file path. </param>
        public virtual bool LoadSelection(string selFilePath)
        {
            CRevMergeParametersSelections sels = new CRevMergeParametersSelections();
            // A file path takes priority; without one, the selection saved earlier in this session
            // as XML in the static field is restored. With neither, nothing is loaded and false is
            // returned.
            if (!string.IsNullOrEmpty(selFilePath))
                sels = SerializeXmlBase.FromXmlFile<CRevMergeParametersSelections>(selFilePath);
            else if (!string.IsNullOrEmpty(sm_selectionXml))
                sels = SerializeXmlBase.FromXmlString<CRevMergeParametersSelections>(sm_selectionXml);
            else return false;

            if (sels == null)
            {
                // Setting the flag true then false pulses it, so the bound view shows the error
                // once and the flag is reset for the next failure.
                selectionsVm.ShowSaveError = true;
                selectionsVm.ShowSaveError = false;
                return false;
            }

            // The stored range is not applied while the range is the current selection, so a saved
            // range never replaces a live element selection.
            if (rangeVm.Range != RangeType.PreSelected)
            {
                rangeVm.RangeInt = sels.range;
            }

            if (rangeVm.Range == RangeType.Levels)
            {
                // Moving to a fresh item that is not in the list clears the current position
                // before the level ticks are restored.
                rangeVm.RangeListItems.MoveCurrentTo(new SimpleItemVM());
                foreach (SimpleItemVM dmy_item in rangeVm.RangeListItems)
                {
                    long id = dmy_item.Id;
                    // Levels are matched by element id as a decimal string, the same form
                    // SaveSelection writes, and any level not found in the file is unticked.
                    SelectionItem found = sels.findLevelItem(id.ToString());
                    dmy_item.IsSelected = found != null ? true : false;
                }
            }

            foreach (SimpleItemVM conf_item in configurations)
            {
                // Configurations are matched by Text2, the key written by SaveSelection; Text1 is
                // stored only as the readable name.
                SelectionItem founded = sels.findConfigurationItem(conf_item.Text2);
                conf_item.IsActive = founded != null ? true : false;
            }

            return true;
        }


        /// <summary>
        /// Save actual selections to file.
        /// </summary>
        /// <param name="selFilePath"> Selection file path. </param>
        public virtual bool SaveSelection(string selFilePath)
        {
            CRevMergeParametersSelections save_sels = selections();
            CRevOperationResult resSerialization = null;
            if (!string.IsNullOrEmpty(selFilePath))
            {
                resSerialization = CRevSerializationUtils.saveToFile(save_sels.GetSerializer(), save_sels, selFilePath);
                if (!resSerialization.isOverallSuccess)
                {
                    selectionsVm.ShowSaveError = true;
                    selectionsVm.ShowSaveError = false;
                    return false;
                }
            }
            else
            {
                // With no file path the selections are kept in the static field, so they last
                // across dialog instances for the rest of the session.
                resSerialization = CRevSerializationUtils.saveToString(save_sels.GetSerializer(), save_sels, ref sm_selectionXml);
            }

            return resSerialization.isOverallSuccess;
        }


        /// <summary>
        /// Window loaded.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            // An empty path makes LoadSelection fall back to the selection kept from the session.
            string s = selectionsVm.IsFilePathValidForLoad ? selectionsVm.TextField : string.Empty;
            LoadSelection(s);

            // Called after loading so that the restored selections do not count as unsaved
            // changes.
            selectionsVm.ResetPendingSelectionsStatus();
        }


        /// <summary>
        /// Confirm or discart modification.
        /// </summary>
        /// <returns>True for OK.</returns>
        public virtual bool ConfirmOnOK()
        {
            // When there are unsaved changes to the named selection file, the user is asked:
            // Cancel keeps the window open, Yes saves to the file, and No closes without saving.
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
                return true;
            }
            // Without pending file changes, the choices are still kept in memory for the next
            // opening.
            return SaveSelection(string.Empty);
        }

        /// <summary>
        /// Confirm or discart modification.
        /// </summary>
        /// <returns>True for OK.</returns>
        public virtual bool ConfirmOnCancel()
        {
            return true;
        }


        /// <summary>
        /// Can Check all command execute.
        /// </summary>
        /// <param name="dmy"></param>
        /// <returns></returns>
        private bool canCheckAllCmdExecute(object dmy)
        {
            if (!InUse)
                return false;

            if (configurations == null)
                return false;

            // Return true if any of the list items aren't selected
            foreach (SimpleItemVM item in configurations)
            {
                if (!item.IsActive)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Can Uncheck all command execute.
        /// </summary>
        /// <param name="dmy"></param>
        /// <returns></returns>
        private bool canUnCheckAllCmdExecute(object dmy)
        {
            if (!InUse)
                return false;

            if (configurations == null)
                return false;

            // Return true if any item is checked
            foreach (SimpleItemVM item in configurations)
            {
                if (item.IsActive)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Command to populate collection view with user input values
        /// </summary>
        /// <param name="dmy"></param>
        private void updateCmdExecute(object dmy)
        {
        }

        /// <summary>
        /// Can parameters merge/anti-merge command execute.
        /// </summary>
        /// <param name="dmy"></param>
        /// <returns></returns>
        private bool canUpdateCmdExecute(object dmy)
        {
            if (!InUse)
                return false;

            // Updating needs at least one ticked configuration, and in level mode at least one
            // selected level.
            if (!canUnCheckAllCmdExecute(null))
                return false;

            // Can update only when appropriate at least one range is selected
            bool enabled = rangeVm.RangeListEnabled ? rangeVm.RangeListItems.SelectedCount > 0 : true;
            return enabled;
        }


        /// <summary>
        /// Create config for the selected configurations.
        /// </summary>
        /// <returns> Selections. </returns>
        private CRevMergeParametersSelections selections()
        {
            List<Tuple<string, string>> select_levels = new List<Tuple<string, string>>();
            List<Tuple<string, string>> select_configs = new List<Tuple<string, string>>();

            CRevMergeParametersSelections sels = new CRevMergeParametersSelections();
            if (rangeVm.Range != RangeType.PreSelected)
            {
                sels.range = rangeVm.RangeInt;
            }
            else
            {
                // In current-selection mode 1 is stored as the range instead of the live range
                // value.
                sels.range = 1;
            }

            if (rangeVm.Range == RangeType.Levels)
            {
                foreach (SimpleItemVM level_item in rangeVm.RangeListItems)
                {
                    if (!level_item.IsSelected)
                        continue;

                    long id = level_item.Id;
                    select_levels.Add(Tuple.Create(id.ToString(), level_item.Text1));
                }
            }
            // Called even when no levels are picked, so the saved levels are reset to an empty
            // list outside level mode.
            sels.fillLevels(select_levels);

            foreach (SimpleItemVM dmy_selected_conf in configurations)
            {
                if (dmy_selected_conf.IsActive)
                    select_configs.Add(Tuple.Create(dmy_selected_conf.Text2, dmy_selected_conf.Text1));
            }
            sels.fillConfigurations(select_configs);

            return sels;
        }


        /// <summary>
        /// Forward event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onSelectionsChanged(object sender, EventArgs e)
        {
            SelectionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
