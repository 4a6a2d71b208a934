/*
 * Backs a window for editing batch processes. It shows a sorted, filtered list of processes,
 * either normal or reactive as ShowReactive selects, and a pair of quick-selection lists that copy
 * available items into the selected items of the current process. When the current process
 * changes, CurrentChanging first writes the selected items' options path and priority back into
 * the outgoing process's config, then CurrentChanged rebuilds the selected list from the incoming
 * one. Add, edit, remove and save go out as BatchUIOperationMessage through Messenger. changesDone
 * tracks unsaved edits, and selfChange suppresses rebuilds and notifications during bulk updates.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Dialogs are raised by setting a bool property to true and straight back to false, then reading
  /// the matching result property. That only works if the bound view sets the result while the flag
  /// is true.
  /// </summary>
  internal class BatchManagerVM : WindowVM, IConfirmOnExitVM
  {
    /// <summary>
    /// Data source of AvailableCommands: the constructor's batchables plus one entry per normal
    /// process. Add and remove keep it in step with the process list.
    /// </summary>
    private ObservableCollection<BatchableItemVM> currentBatchables;
    /// <summary>
    /// Unsaved-edit flag. Many operations set it; it gates SaveCommand and the lose-changes prompt,
    /// and is cleared by save and at the end of CreateBatchProcessList.
    /// </summary>
    private bool changesDone;
    /// <summary>
    /// While true, RefreshBatchProcess returns at once and the reactive ActiveStateChanged handler
    /// skips its AllReactiveEnabled notification.
    /// </summary>
    private bool selfChange;

    /// <summary>
    /// Last process chosen in normal mode, restored when ShowReactive switches back;
    /// SetCurrentProcess stores null when the chosen item is of the other kind.
    /// </summary>
    private BatchProcessItemVM currentBatchProcess;
    /// <summary>
    /// Same as currentBatchProcess, for reactive mode.
    /// </summary>
    private BatchProcessItemVM currentReactiveProcess;

    public BatchManagerVM(IEnumerable<BatchProcessItemVM> processItems, IEnumerable<BatchableItemVM> batchables)
    {
      selfChange = false;
      changesDone = false;

      // The ObservableCollection constructor enumerates the Select once, so each incoming item is
      // reset in place to inactive with the BatchItem role.
      currentBatchables = new ObservableCollection<BatchableItemVM>(batchables.Select(bi =>
      {
        bi.IsActive = false;
        bi.Role = BatchItemRole.BatchItem;
        return bi;
      }));

      // Commands
      SortCommand = new RelayCommand(ApplySortCommand, CanApplySortCommand);
      SaveCommand = new RelayCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
      RunCommand = new RelayCommand(ExecuteRunCommand, CanExecuteRunCommand);
      AddConfItemCommand = new RelayCommand(ExecuteAddItemCommand);
      EditConfItemCommand = new RelayCommand(ExecuteEditItemCommand, CanExecuteEditItemCommand);
      RemoveConfItemCommand = new RelayCommand(ExecuteRemoveItemCommand, CanExecuteRemoveItemCommand);

      // Default header for the options panel; a selected item with an options description replaces
      // it.
      OptionsText = BelviLix.CRevString.localStr(ES_COMMON_LT.OptionsHeader, "Options");

      // Others
      ItemOptionsPath = new CRevBrowseEditAndButtonVM(BelviLix.CRevString.localStr(ES_BROWSE_LT.BrowseSubWin, "Browse..."));
      ItemOptionsPath.TextField = string.Empty;
      // A browse the user accepts writes the chosen path into the selected item's BatchItem.
      ItemOptionsPath.BrowseAccepted += ItemOptionsPathOnBrowseAccepted;
      ItemOptionsPath.FileFilter = "XML files (.xml)|*.xml";

      // AvailableCommands must exist before the process list, because the list's filter and change
      // handlers use it.
      CreateBatchItemLists();
      CreateBatchProcessList(processItems);

      // Needs BatchProcessList, so it runs after it is built.
      AddProcessesToAvailableItems();
    }

    /// <summary>
    /// Switches the window between normal and reactive processes: it re-filters both lists, then
    /// returns to the process last used in that mode.
    /// </summary>
    public bool ShowReactive
    {
      get { return PropertyValue(() => ShowReactive); }
      set
      {
        // With selfChange set, a CurrentChanged raised by the refresh does not rebuild the
        // selected list mid-switch.
        selfChange = true;
        SetPropertyValue(() => ShowReactive, value);

        // Fix sort and filter
        BatchProcessList.Refresh();
        // Clears any selection in the available list so nothing carries over between modes.
        AvailableCommands.Items.SetSelectedItems(new List<SimpleItemVM>(), false);
        selfChange = false;

        // Change to previously selected batch process
        var targetBatchProcess = (value ? currentReactiveProcess : currentBatchProcess) 
          ?? BatchProcessList.Cast<BatchProcessItemVM>().FirstOrDefault();

        // Order is important
        if (targetBatchProcess != null && !targetBatchProcess.Equals(BatchProcessList.CurrentItem))
        {
          // MoveCurrentTo raises CurrentChanging (saving the old process) and CurrentChanged
          // (rebuilding), so the manual rebuild below is needed only when the current item stays
          // the same or there is no target.
          BatchProcessList.MoveCurrentTo(targetBatchProcess);
        }
        else
        {
          SetCurrentProcess(targetBatchProcess);
          this.RefreshBatchProcess();
          ResetAvailableItemSelections();
        }

        // SourceFilter reads ShowReactive, so the available items must be re-evaluated after the
        // switch.
        AvailableCommands.Items.Refresh();
      }
    }

    public bool EditEnabled
    {
      get { return PropertyValue(() => EditEnabled); }
      set { SetPropertyValue(() => EditEnabled, value); }
    }

    /// <summary>
    /// A write marks unsaved changes only when the value differs; RefreshBatchProcess loads it
    /// through SetPropertyValue to avoid that.
    /// </summary>
    public bool StopOnFail
    {
      get { return PropertyValue(() => StopOnFail); }
      set
      {
        if (StopOnFail != value)
        {
          this.changesDone = true;
        }
        SetPropertyValue(() => StopOnFail, value);
      }
    }

    /// <summary>
    /// Three-state summary over all reactive processes, filtered or not: true when every one is
    /// active, null when only some are, false when none are or none exist. Example: three reactive
    /// processes with one active gives null.
    /// </summary>
    public bool? AllReactiveEnabled
    {
      get
      {
        var reactiveItems =
          BatchProcessList.SourceCollection.Cast<BatchProcessItemVM>()
                          .Where(pb => pb.IsReactive).ToList();

        var anyActive = reactiveItems.Any(bp => bp.IsActive);
        if (anyActive)
        {
          var allActive = reactiveItems.All(bp => bp.IsActive);
          return allActive ? true : (bool?)null;
        }
        else
        {
          return false;
        }

      }
      set
      {
        // A null write, such as from a three-state checkbox, is treated as false and disables
        // every reactive process.
        var enableState = value.GetValueOrDefault();

        try
        {
          // Each IsActive write fires the reactive handler, which still mirrors state and marks
          // changes; selfChange reduces its notifications to the single one below.
          selfChange = true;
          BatchProcessList.SourceCollection.Cast<BatchProcessItemVM>()
            .Where(pb => pb.IsReactive).ToList().ForEach(pb => pb.IsActive = enableState);

          this.NotifyPropertyChanged(() => AllReactiveEnabled);
        }
        finally
        {
          selfChange = false;
        }
      }
    }

    /// <summary>
    /// AvailableCommands owns the pairing; SelectedCommands is its duplicating target list, holding
    /// the current process's items.
    /// </summary>
    public CRevQuickSelectionListVM AvailableCommands { get; private set; }
    public CRevQuickSelectionListVM SelectedCommands { get; private set; }

    /// <summary>
    /// Set from the selected item's OptionsInfo.IsRequired when the selected list's current item
    /// changes.
    /// </summary>
    public bool OptionsEnalbed
    {
      get { return PropertyValue(() => OptionsEnalbed); }
      set { SetPropertyValue(() => OptionsEnalbed, value); }
    }

    public string OptionsText
    {
      get { return PropertyValue(() => OptionsText); }
      set { SetPropertyValue(() => OptionsText, value); }
    }

    public BatchProcessItemVM CurrentProcess
    {
      get { return PropertyValue(() => CurrentProcess); }
      set { SetPropertyValue(() => CurrentProcess, value); }
    }

    /// <summary>
    /// Pulsed by AskLoseChanges to raise the lose-changes dialog; its answer arrives in
    /// CancelWarningResult.
    /// </summary>
    public bool AskLoseChangesOnCancel
    {
      get { return PropertyValue(() => AskLoseChangesOnCancel); }
      set { SetPropertyValue(() => AskLoseChangesOnCancel, value); }
    }

    /// <summary>
    /// Pulsed by remove to raise the confirmation; its answer arrives in ConfirmRemoveResult.
    /// </summary>
    public bool AskRemoveItem
    {
      get { return PropertyValue(() => AskRemoveItem); }
      set { SetPropertyValue(() => AskRemoveItem, value); }
    }

    public string AskRemoveItemText
    {
      get { return PropertyValue(() => AskRemoveItemText); }
      set { SetPropertyValue(() => AskRemoveItemText, value); }
    }

    public MessageBoxResult ConfirmRemoveResult
    {
      get { return PropertyValue(() => ConfirmRemoveResult); }
      set { SetPropertyValue(() => ConfirmRemoveResult, value); }
    }

    public MessageBoxResult CancelWarningResult
    {
      get { return PropertyValue(() => CancelWarningResult); }
      set { SetPropertyValue(() => CancelWarningResult, value); }
    }

    public BatchItemEditVM BatchConfEdit
    {
      get { return PropertyValue(() => BatchConfEdit); }
      private set { SetPropertyValue(() => BatchConfEdit, value); }
    }

    public CRevBrowseEditAndButtonVM ItemOptionsPath { get; private set; }

    public ListCollectionView BatchProcessList { get; private set; }

    public RelayCommand AddConfItemCommand { get; private set; }

    public RelayCommand EditConfItemCommand { get; private set; }

    public RelayCommand RemoveConfItemCommand { get; private set; }

    public RelayCommand SortCommand { get; private set; }

    public RelayCommand SaveCommand { get; private set; }

    public RelayCommand RunCommand { get; private set; }

    /// <summary>
    /// Stays null until RunCommand runs with a current process, then holds that process's model.
    /// </summary>
    public BatchProcess PostRunProcess { get; private set; }

    public bool ConfirmOnOK()
    {
      return AskLoseChanges();
    }

    public bool ConfirmOnCancel()
    {
      return AskLoseChanges();
    }

    /// <summary>
    /// Returns true without asking when nothing changed; otherwise it is true only when the user
    /// answers Yes.
    /// </summary>
    private bool AskLoseChanges()
    {
      if (!changesDone)
      {
        return true;
      }
      AskLoseChangesOnCancel = true;
      AskLoseChangesOnCancel = false;
      return CancelWarningResult == System.Windows.MessageBoxResult.Yes;
    }

    private void ExecuteSaveCommand(object obj)
    {
      // Writes the current process's selected-item edits into its model first, so the save
      // messages carry them.
      this.UpdateConfigModel();
      SaveConfig();
      // Every process is re-validated after saving, including those hidden by the current filter.
      BatchProcessList.SourceCollection.OfType<BatchProcessItemVM>().ToList().ForEach(bpsi =>
      {
        bpsi.IsValid = bpsi.Attachment.Validate();
      });
      this.changesDone = false;
    }

    private bool CanExecuteSaveCommand(object obj)
    {
      return changesDone;
    }

    /// <summary>
    /// The parameter is read through ToString, so a value of "-1" or -1 becomes -1 and goes to
    /// StepCurrentItemSortOrder; any non-number changes nothing but still marks changes.
    /// </summary>
    private void ApplySortCommand(object sortStep)
    {
      changesDone = true;
      int step = 0;
      if (Int32.TryParse(sortStep.ToString(), out step))
      {
        SelectedCommands.StepCurrentItemSortOrder(step);
      }
    }

    private bool CanApplySortCommand(object sortStep)
    {
      return SelectedCommands.Items.Count > 0 && SelectedCommands.Items.SelectedCount > 0;
    }

    /// <summary>
    /// Run is available only in normal mode and only for a current process whose model validates.
    /// </summary>
    private bool CanExecuteRunCommand(object obj)
    {
      if (ShowReactive)
      {
        return false;
      }
      var bp = this.BatchProcessList?.CurrentItem as BatchProcessItemVM;
      if (bp == null)
      {
        return false;
      }
      return bp.Attachment.Validate();
    }

    private void ExecuteRunCommand(object obj)
    {
      var bp = this.BatchProcessList.CurrentItem as BatchProcessItemVM;
      if (bp == null) { return; }
      PostRunProcess = bp.Attachment;
    }

    private void ExecuteRemoveItemCommand(object obj)
    {
      var toRemoveItem = BatchProcessList.CurrentItem as BatchProcessItemVM;

      // Looks for a reactive process with an item whose ProcessRef equals this process's GlobalId,
      // so the warning can say it is referenced.
      var usedByReactive =
        BatchProcessList.SourceCollection.Cast<BatchProcessItemVM>().Any(bpi =>
          bpi.IsReactive && bpi.Attachment.Items.Any(bi => bi.ProcessRef == toRemoveItem.Attachment.GlobalId));

      var warningMessage = BelviLix.CRevString.localStr(ES_BATCH_LT.AskRemoveBatchProcess1, "Are you sure you want to remove the selected item?");
      if (usedByReactive)
      {
        warningMessage = BelviLix.CRevString.localStr(ES_BATCH_LT.BatchReferredByReactive, "This item is used by another reactive process.") + " " + warningMessage;
      }

      this.AskRemoveItemText = warningMessage;
      this.AskRemoveItem = true;
      this.AskRemoveItem = false;
      if (ConfirmRemoveResult == MessageBoxResult.Yes)
      {
        // After a Yes the process is removed from the stored config by message, from the view, and
        // from the batchables, and the first remaining process becomes current.
        this.changesDone = true;

        // Remove from config, remove batchables, pick new batchprocesses
        Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.RemoveBatchProcess)
        {
          Content = toRemoveItem.UniqueId
        });

        BatchProcessList.Remove(toRemoveItem);
        this.BatchProcessList.MoveCurrentToFirst();
        this.BatchProcessList.Refresh();

        // The batchable entry is matched by GlobalId; CommandItems and reactive-only processes
        // have none, hence the null check.
        var batchableToRemove = currentBatchables.Cast<BatchableItemVM>().FirstOrDefault(item => item.Attachment.GlobalId == toRemoveItem.Attachment.GlobalId);
        if (batchableToRemove != null)
        {
          this.currentBatchables.Remove(batchableToRemove);
        }
      }
    }

    private bool CanExecuteRemoveItemCommand(object obj)
    {
      return BatchProcessList.CurrentItem != null; 
    }

    private void ExecuteAddItemCommand(object obj)
    {
      // The validator reports a name as taken when a process in the view has it under
      // current-culture comparison. Enumerating the view only checks processes that pass the
      // current filter.
      this.BatchConfEdit = new BatchItemEditVM(name =>
      BatchProcessList.Cast<BatchProcessItemVM>().Any(bpivm => string.Equals(name, bpivm.Attachment.Name, StringComparison.CurrentCulture)));

      this.BatchConfEdit.Tittle = BelviLix.CRevString.localStr(ES_BATCH_LT.NewProcessText, "Add Batch Process");
      this.BatchConfEdit.InputValue1 = string.Empty;
      this.BatchConfEdit.InputValue2 = string.Empty;
      this.BatchConfEdit.IsOpen = true;

      // IsOpen is expected to block until the dialog closes; a DialogResult of 1 means accepted,
      // and any other value leaves everything unchanged.
      if (BatchConfEdit.DialogResult != 1) { return; }
      this.changesDone = true;
      var newBatchProcess = new BatchProcess
      {
        Name = BatchConfEdit.InputValue1.Trim(),
        Description = (BatchConfEdit.InputValue2 != null) ? BatchConfEdit.InputValue2.Trim() : string.Empty
      };

      // Add to config, add to batchables, pick new batchprocesses
      Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.NewBatchProcess)
      {
        Content = newBatchProcess
      });
      // UniqueId is set to GlobalId, which is the key that remove and edit use for lookups.
      var batchProcessListItem = new BatchProcessItemVM(newBatchProcess)
      {
        UniqueId = newBatchProcess.GlobalId
      };
      // AddNewItem and CommitNew insert the item into the source list and place it by the view's
      // sort; moving to it saves the old process and shows the new, empty one.
      this.BatchProcessList.AddNewItem(batchProcessListItem);
      this.BatchProcessList.CommitNew();
      this.BatchProcessList.MoveCurrentTo(batchProcessListItem);

      // Mirrors AddProcessesToAvailableItems, so the new process appears among the available items
      // as a referable process.
      var batchable = new BatchableItemVM(batchProcessListItem.Text1, string.Empty, batchProcessListItem.Attachment)
      {
        UniqueId = batchProcessListItem.UniqueId
      };
      batchable.IsActive = false;
      currentBatchables.Add(batchable);
    }

    private void ExecuteEditItemCommand(object obj)
    {
      var batchProcess = BatchProcessList.CurrentItem as BatchProcessItemVM;

      // Same duplicate check as add, but it skips the process being edited, so keeping the current
      // name is allowed; with no CurrentProcess no name counts as taken.
      this.BatchConfEdit = new BatchItemEditVM(name =>
        BatchProcessList.Cast<BatchProcessItemVM>().Any(bpivm => CurrentProcess != null
          ? !CurrentProcess.Attachment.Equals(bpivm.Attachment)
            && string.Equals(name, bpivm.Attachment.Name, StringComparison.CurrentCulture)
          : false
          ));

      this.BatchConfEdit.Tittle = BelviLix.CRevString.localStr(ES_BATCH_LT.BatchItemEDIT, "Edit Batch Process");
      this.BatchConfEdit.InputValue1 = batchProcess.Text1;
      this.BatchConfEdit.InputValue2 = batchProcess.Text2;
      this.BatchConfEdit.IsOpen = true;

      // Edit batch itemvm
      if (this.BatchConfEdit.DialogResult == 1)
      {
        this.changesDone = true;
        // The name is copied untrimmed and then pushed into the model, into the batchable's label
        // and, by message, into the stored config.
        batchProcess.Text1 = this.BatchConfEdit.InputValue1;
        batchProcess.Text2 = this.BatchConfEdit.InputValue2?.Trim() ?? string.Empty;

        // Edit batch process config
        var bp = batchProcess.Attachment;
        if (bp != null)
        {
          bp.Name = batchProcess.Text1;
          bp.Description = batchProcess.Text2;

          var batchable = currentBatchables.FirstOrDefault(bivm => bivm.Attachment.GlobalId == bp.GlobalId);
          if (batchable != null)
          {
            batchable.Text1 = bp.Name;
          }

          Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.EditBatchProcess)
          {
            Content = bp
          });
        }
      }
    }

    private bool CanExecuteEditItemCommand(object obj)
    {
      var batchProcess = BatchProcessList.CurrentItem as BatchProcessItemVM;
      if (batchProcess == null)
      {
        return false;
      }
      else
      {
        // Reactive processes can't be renamed here.
        return !batchProcess.IsReactive;
      }
    }

    /// <summary>
    /// Copies UI state of the current process back into its model: StopOnFail is forced false for
    /// reactive processes. For each config item, the matching selected VM (by Attachment equality)
    /// provides OptionsPath and its Priority as SortPriority, and the list is then re-sorted.
    /// </summary>
    private void UpdateConfigModel()
    {
      var currentItem = this.BatchProcessList.CurrentItem as BatchProcessItemVM;
      List<BatchItem> configItems = null;
      if (currentItem?.Attachment == null) { return; }

      currentItem.Attachment.StopOnFail = !currentItem.IsReactive && this.StopOnFail;
      configItems = currentItem.Attachment.Items;
      configItems?.ForEach(bi =>
      {
        var vm = SelectedCommands.Items.Cast<BatchItemVM>().FirstOrDefault(bivm => bivm.Attachment.Equals(bi));
        if (vm != null)
        {
          bi.OptionsPath = vm.Attachment.OptionsPath;
          bi.SortPriority = vm.Priority;
        }
      });
      configItems?.Sort();
    }

    /// <summary>
    /// Called from CopyFunc, so an item copied into the selected list is added to the current
    /// process's model at once.
    /// </summary>
    private void AddToCurrentConfig(BatchItem bi)
    {
      var currentProcess = this.BatchProcessList.CurrentItem as BatchProcessItemVM;
      if (currentProcess?.Attachment != null)
      {
        currentProcess.Attachment.Items.Add(bi);
      }
    }

    /// <summary>
    /// Only processes of type Normal become available items, so they can be added as steps of other
    /// processes.
    /// </summary>
    private void AddProcessesToAvailableItems()
    {
      var batchableProcesses = BatchProcessList.SourceCollection.OfType<BatchProcessItemVM>()
        .Where(bpi => bpi?.Attachment?.Type == BatchProcessType.Normal);

      batchableProcesses.ToList().ForEach(pr =>
      {
        var batchable = new BatchableItemVM(pr.Text1, string.Empty, pr.Attachment)
        {
          UniqueId = pr.UniqueId
        };
        batchable.IsActive = false;
        currentBatchables.Add(batchable);
      });
    }

    private void CreateBatchProcessList(IEnumerable<BatchProcessItemVM> processItems)
    {
      var processes = processItems.ToList();
      processes.ForEach(bpvm =>
      {
        if (bpvm.IsReactive)
        {
          // Each reactive process mirrors its IsActive into its model and marks changes on toggle.
          bpvm.ActiveStateChanged += (sender, args) =>
          {
            var op = (BatchProcessItemVM)sender;
            op.Attachment.IsActive = op.IsActive;

            this.changesDone = true;
            if (!selfChange)
            {
              this.NotifyPropertyChanged(() => AllReactiveEnabled);
            }
          };
        }
      });

      BatchProcessList = new ListCollectionView(processes);
      BatchProcessList.CurrentChanged += BatchProcessListCurrentChanged;
      // Reactive processes come first, then alphabetical by Text1.
      BatchProcessList.SortDescriptions.Add(new SortDescription("IsRevitReactive", ListSortDirection.Descending));
      BatchProcessList.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));

      // Shows only normal processes when ShowReactive is false and only reactive ones when it is
      // true.
      BatchProcessList.Filter = (o) =>
      {
        BatchProcessItemVM vm = (BatchProcessItemVM)o;

        if (!ShowReactive)
        {
          return !vm.IsReactive;
        }

        return vm.IsReactive;
      };
      BatchProcessList.CurrentChanging += OnConfigurationListOnCurrentChanging;
      // Reset last, so building the list does not count as an unsaved change.
      changesDone = false;
    }

    private void CreateBatchItemLists()
    {
      this.AvailableCommands =
        new CRevQuickSelectionListVM(BelviLix.CRevString.localStr(ES_BATCH_LT.AvailableItemsBatchMgr, "Available items"));
      // In reactive mode only Process-role items not already in the selected list are offered; in
      // normal mode only non-Process items are.
      AvailableCommands.SourceFilter = (si) =>
      {
        var bivm = (BatchableItemVM)si;

        if (ShowReactive && bivm.ItemRole == BatchItemRole.Process)
        {
          return !AvailableCommands.TargetList.Items.SourceCollection.Cast<BatchItemVM>().Any(targetItem => targetItem.Equals(bivm));
        }
        else
        {
          return !ShowReactive && !(bivm.ItemRole == BatchItemRole.Process);
        }
      };
      AvailableCommands.SetDataSource(currentBatchables);
      AvailableCommands.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
      // A copied process becomes a BatchItem referencing it by name and GlobalId; any other
      // attachment is wrapped as a BatchCommand. Either way it gets the source item's options info
      // and is added to the current model.
      AvailableCommands.CopyFunc = (SimpleItemVM vm) =>
      {
        var item = vm as BatchableItemVM;
        if (item == null) { return null; }
        var batchReference = item.Attachment as BatchProcess;
        var bi = batchReference != null
          ? new BatchItem(batchReference.Name, batchReference.GlobalId)
          : new BatchItem(new BatchCommand((IBatchable)item.Attachment));
        bi.OptionsInfo = new BatchOptionsInfo(item.EnableOptions, item.OptionsText);
        this.AddToCurrentConfig(bi);
        return new BatchItemVM(bi)
        {
          UniqueId = bi.ProcessRef
        };
      };

      AvailableCommands.ItemStateChanged += AvailableCommandsItemStateChanged;

      // Selected items sort by Priority and then by Text1, so changes from the sort command show
      // as reordering.
      SelectedCommands = AvailableCommands.CreateDuplicatingTargetList(BelviLix.CRevString.localStr(ES_BATCH_LT.SelectedItemsBatchMgr, "Selected items"), typeof(List<BatchItemVM>));
      SelectedCommands.Items.SortDescriptions.Add(new SortDescription("Priority", ListSortDirection.Ascending));
      SelectedCommands.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));

      // Fills the options panel from the newly selected item; an empty description falls back to
      // the localized "Options" header.
      SelectedCommands.Items.CurrentChanged += (sender, args) =>
      {
        ListCollectionView cv = sender as ListCollectionView;
        var batchItemVm = cv.CurrentItem as BatchItemVM;
        if (batchItemVm != null)
        {
          var head = batchItemVm.Attachment.OptionsInfo.Description;
          OptionsEnalbed = batchItemVm.Attachment.OptionsInfo.IsRequired;
          OptionsText = string.IsNullOrEmpty(head) ? BelviLix.CRevString.localStr(ES_COMMON_LT.OptionsHeader, "Options") : head;
          ItemOptionsPath.TextField = batchItemVm.Attachment.OptionsPath;
        }
      };
    }

    /// <summary>
    /// Runs before the current process changes, so the outgoing process's edits reach its model
    /// before the list is rebuilt.
    /// </summary>
    private void OnConfigurationListOnCurrentChanging(object sender, CurrentChangingEventArgs currentChangingEventArgs)
    {
      UpdateConfigModel();
    }

    private void BatchProcessListCurrentChanged(object sender, EventArgs e)
    {
      RefreshBatchProcess();
      // In reactive mode the available filter depends on the selected list, which was just
      // rebuilt.
      if (ShowReactive)
      {
        AvailableCommands.Items.Refresh();
      }

      ResetAvailableItemSelections();
    }

    /// <summary>
    /// Moves both lists to their Empty sentinels and clears IsSelected on every item, hidden ones
    /// included.
    /// </summary>
    private void ResetAvailableItemSelections()
    {
      AvailableCommands.Items.MoveCurrentTo(BatchableItemVM.Empty);
      AvailableCommands.TargetList.Items.MoveCurrentTo(BatchItemVM.Empty);

      AvailableCommands.Items.SourceCollection.Cast<BatchableItemVM>().ToList().ForEach(bivm => bivm.IsSelected = false);
      AvailableCommands.TargetList.Items.SourceCollection.Cast<BatchItemVM>().ToList().ForEach(bivm => bivm.IsSelected = false);

    }

    private void RefreshBatchProcess()
    {
      if (selfChange)
      {
        return;
      }

      this.EditEnabled = false;
      // ToList snapshots the items first, since each removal changes the view being read.
      this.SelectedCommands.Items.Cast<SimpleItemVM>().ToList().ForEach(si => this.AvailableCommands.RemoveTargetListItem(si));

      List<BatchItem> configitems = null;
      var currentProcess = this.BatchProcessList.CurrentItem as BatchProcessItemVM;
      SetCurrentProcess(currentProcess);

      if (currentProcess != null)
      {
        EditEnabled = true;
        // Loaded through SetPropertyValue rather than the setter, so showing a process does not
        // mark changes.
        bool stopOnFail = !currentProcess.IsReactive && currentProcess.Attachment.StopOnFail;

        this.SetPropertyValue(() => StopOnFail, stopOnFail);
        configitems = currentProcess.Attachment.Items;
      }
      // The model is sorted before the VMs are added, so the model order matches the order of the
      // rebuilt list.
      configitems?.Sort();
      configitems?.ForEach(bi =>
      {

        var itemVm = new BatchItemVM(bi)
        {
          UniqueId = bi.ProcessRef
        };

        this.AvailableCommands.AddToTargetList(itemVm);
      });
    }

    /// <summary>
    /// A null is ignored, keeping the previous choice; an item of the wrong kind for the current
    /// mode clears that mode's memory and CurrentProcess.
    /// </summary>
    private void SetCurrentProcess(BatchProcessItemVM batchProcess)
    {
      if (batchProcess == null) { return; }
      if (ShowReactive)
      {
        currentReactiveProcess = batchProcess.IsReactive ? batchProcess : null;
        CurrentProcess = currentReactiveProcess;
      }
      else
      {
        currentBatchProcess = !batchProcess.IsReactive ? batchProcess : null;
        CurrentProcess = currentBatchProcess;
      }
    }

    private void AvailableCommandsItemStateChanged(object sender, EventArgs e)
    {
      var currentItem = this.BatchProcessList.CurrentItem as BatchProcessItemVM;
      var configItems = currentItem?.Attachment?.Items;
      if (configItems == null)
      {
        return;
      }

      var vm = sender as SimpleItemVM;
      // Additions already reach the model through CopyFunc, so activation only marks changes.
      if (vm?.IsActive == true)
      {
        this.changesDone = true;
      }
      else if (vm?.IsActive == false)
      {
        // An item turning inactive is taken to be a selected-list BatchItemVM, and its BatchItem
        // is removed from the current model.
        var bivm = sender as BatchItemVM;
        configItems.Remove(bivm.Attachment);
        this.changesDone = true;
      }

      // In reactive mode, adding or removing a process changes which processes the available
      // filter offers.
      if (ShowReactive)
      {
        this.AvailableCommands.Items.Refresh();
      }

    }

    private void ItemOptionsPathOnBrowseAccepted(object sender, EventArgs e)
    {
      var item = SelectedCommands.Items.CurrentItem as BatchItemVM;
      if (item != null)
      {
        this.changesDone = true;
        item.Attachment.OptionsPath = ItemOptionsPath.TextField;
        // SetRole is called after the path is written, so the item's role matches its new options
        // path.
        item.SetRole();
      }
    }

    /// <summary>
    /// Processes and triggers are saved by separate messages, in that order.
    /// </summary>
    private void SaveConfig()
    {
      Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.SaveBatchProcesses));
      Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.SaveTriggers));
    }
  }
}
