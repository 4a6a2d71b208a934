/*
 * Backs a label manager window. Incoming labels and their status become items in one collection,
 * which is shown through an available quick selection list and a duplicating selected target list.
 * The add, edit and remove commands change that collection through a shared edit dialog whose
 * input IsLabelOk checks, and they set a dirty flag that Cancel consults. Message boxes are raised
 * by setting a bound bool property true and then false, and the matching result property is read
 * straight afterwards. GetLabels is the read-out step: it fills a caller's list with the selected
 * labels plus the rest of the source collection, removed labels included.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
  public class CrevLabelManagerVM : WindowVM, IConfirmOnExitVM
  {
    /// <summary>
    /// Static, so every instance of this view model reports the same identifier, created once when
    /// the type is initialized.
    /// </summary>
    private static string vmId = Guid.NewGuid().ToString();
    private ObservableCollection<SimpleItemVM> currentLabels;
    /// <summary>
    /// Dirty flag read by AskLoseChanges; set by each accepted add, edit or remove and by any
    /// ItemStateChanged raised by the available list.
    /// </summary>
    private bool changesDone;

    /// <summary>
    /// Each tuple is a label text and its status; the status is kept as OriginalStatus and also
    /// cast to Role, which the available list's filter reads to hide REMOVE labels, before
    /// CreateLabelList sets Role to 0 on the items in the available view.
    /// </summary>
    public CrevLabelManagerVM(List<Tuple<string, LabelStatus>> labels)
    {
      changesDone = false;

      currentLabels = new ObservableCollection<SimpleItemVM>(labels.Select(item =>
      {
        var crevItem = new CRevLabelSimpleItemVM(item.Item1);
        crevItem.OriginalStatus = item.Item2;
        crevItem.Role = (int)item.Item2;
        crevItem.IsActive = false;
        return crevItem;
      })
      );

      AddLabelItemCommand = new RelayCommand(ExecuteAddItemCommand);
      EditLabelItemCommand = new RelayCommand(ExecuteEditItemCommand, CanExecuteEditItemCommand);
      RemoveLabelItemCommand = new RelayCommand(ExecuteRemoveItemCommand, CanExecuteRemoveItemCommand);

      // The dialog validates input through this delegate, so duplicate and forbidden character
      // checks run against the live available list.
      Func<string, bool, bool> isLabelOkFunc = IsLabelOk;
      LabelEditDlg = new CRevLabelItemEditDlgVM(isLabelOkFunc);
      LabelEditDlg.IsEdit = false;
      LabelEditDlg.Message = LocalString.Get(74303, "Label") + ":";

      // Comes after the commands and dialog are set up and builds AvailableLabels and
      // SelectedLabels, which the command handlers and IsLabelOk dereference.
      CreateLabelList();
    }

    public string MainVMIdentifier
    {
      get { return vmId; }
    }
    public CRevLabelQuickSelectionListVM AvailableLabels { get; private set; }
    public CRevQuickSelectionListVM SelectedLabels { get; private set; }
    public ListCollectionView LabelCollectionView { get; private set; }

    /// <summary>
    /// Pulsed by AskLoseChanges; CancelWarningResult is read right after the pulse, so it has to be
    /// written while the pulse is handled.
    /// </summary>
    public bool AskLoseChangesOnCancel
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public MessageBoxResult CancelWarningResult
    {
      get { return PropertyValue<MessageBoxResult>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// Same pulse pattern for remove and edit confirmations: ConfirmCommandText and
    /// ConfirmCommandTitle are set first, and ConfirmResult is read right after the pulse.
    /// </summary>
    public bool ConfirmCommand
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public MessageBoxResult ConfirmResult
    {
      get { return PropertyValue<MessageBoxResult>(); }
      set { SetPropertyValue(value); }
    }

    public string ConfirmCommandText
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public string ConfirmCommandTitle
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public CRevLabelItemEditDlgVM LabelEditDlg
    {
      get { return PropertyValue<CRevLabelItemEditDlgVM>(); }
      private set { SetPropertyValue(value); }
    }

    /// <summary>
    /// Pulsed by IsLabelOk when the label already exists; ForbiddenCharCheck is pulsed instead when
    /// the input contains ';'.
    /// </summary>
    public bool DuplicateCheck
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public bool ForbiddenCharCheck
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public RelayCommand AddLabelItemCommand
    {
      get; private set;
    }

    public RelayCommand EditLabelItemCommand
    {
      get; private set;
    }

    public RelayCommand RemoveLabelItemCommand
    {
      get; private set;
    }

    /// <summary>
    /// OK never prompts; only Cancel can, through AskLoseChanges.
    /// </summary>
    public bool ConfirmOnOK()
    {
      return true;
    }

    public bool ConfirmOnCancel()
    {
      return AskLoseChanges();
    }

    /// <summary>
    /// Clears the given list and refills it: first the selected labels, then from the source
    /// collection each label not already in the list and each one whose Role is REMOVE. Example:
    /// selected [A], source [A, B, C] with C marked REMOVE gives [A, B, C]. A null list is ignored.
    /// </summary>
    public void GetLabels(List<CRevLabelSimpleItemVM> labels)
    {
      if (labels != null)
      {
        labels.Clear();
        var selectedLabels = SelectedLabels.Items.Cast<CRevLabelSimpleItemVM>().ToList();
        labels.AddRange(selectedLabels);

        // Take into account labels which are added or removed without moving to right or left
        AvailableLabels.SourceFilter = (item =>
        {
          // The filter is left accepting everything after this call.
          return true;
        });

        AvailableLabels.Items.SourceCollection.Cast<SimpleItemVM>().ToList().ForEach(item =>
        {
          // Contains uses SimpleItemVM equality, so an already selected label is not added again
          // unless its Role is REMOVE.
          if (!labels.Contains<SimpleItemVM>(item) || item.Role == (int)LabelStatus.REMOVE)
          {
            labels.Add(item as CRevLabelSimpleItemVM);
          }
        });
      }
    }

    /// <summary>
    /// Returns true when Cancel may close: at once if nothing changed, otherwise only when the
    /// warning is answered Yes.
    /// </summary>
    bool AskLoseChanges()
    {

      if (changesDone == false)
      {
        return true;
      }

      AskLoseChangesOnCancel = true; // Trigger it
      AskLoseChangesOnCancel = false;

      if (CancelWarningResult == MessageBoxResult.Yes)
      {
        return true;
      }

      return false;
    }

    private void ExecuteRemoveItemCommand(object obj)
    {
      // The null-conditional steps turn a missing list or an empty selection into a no-op.
      IList<SimpleItemVM> selectedAvailableItems = AvailableLabels?.Items?.SelectedItems;
      if (selectedAvailableItems != null && selectedAvailableItems.Count > 0)
      {
        bool removeConfirmed = true;
        // Removal must be confirmed if there is an original label
        SimpleItemVM labelWithOld = selectedAvailableItems.FirstOrDefault(item =>
        {
          var crevItem = item as CRevLabelSimpleItemVM;
          // An item that is not a CRevLabelSimpleItemVM gives null here, and null == false is
          // false, so such an item never asks for confirmation.
          return crevItem?.IsNew == false;
        });

        if (labelWithOld != null)
        {
          string message = LocalString.Get(74305, "Are you sure you want to remove the selected item(s)?");
          string warning = LocalString.Get(74306, "The label(s) will be deleted from all the schematic symbols and assemblies.");
          message = warning + " " + message;
          ConfirmCommandText = message;
          ConfirmCommandTitle = LocalString.Get(74307, "Remove Label");

          ConfirmCommand = true;
          ConfirmCommand = false;

          // Any answer other than Yes cancels the removal of the whole selection, new items
          // included.
          removeConfirmed = ConfirmResult == MessageBoxResult.Yes;
        }

        if (removeConfirmed)
        {
          changesDone = true;

          // ToList copies the selection first, so the loop runs over a fixed set even if removing
          // items changes the selection.
          selectedAvailableItems.ToList().ForEach(removedItem =>
          {
            // The target list holds clones made by CopyFunc, so the matching entry is found by
            // Text1 rather than by reference.
            SimpleItemVM item = AvailableLabels.TargetList.Items.Cast<SimpleItemVM>().ToList().
              FirstOrDefault(item =>
              {
                return item.Text1.Equals(removedItem.Text1);
              });
            if (item != null)
            {
              item.IsActive = false;
            }

            var crevItem = removedItem as CRevLabelSimpleItemVM;
            if (crevItem.IsNew == true)
            {
              // Dynamically created, no need to check the orginal status
              AvailableLabels.Items.Remove(removedItem);
            }
            else
            {
              // Original labels are removed
              removedItem.Role = (int)LabelStatus.REMOVE;
            }
          });

          // Re-applies the source filter, which hides the items just set to REMOVE.
          AvailableLabels.Items.Refresh();
        }
      }
    }

    /// <summary>
    /// Enabled only while InUse and with at least one selected available label; a null
    /// AvailableLabels makes the comparison null &gt; 0, which is false.
    /// </summary>
    private bool CanExecuteRemoveItemCommand(object obj)
    {
      if (InUse == false)
      {
        return false;
      }

      if (AvailableLabels?.Items.SelectedItems.Count > 0)
      {
        return true;
      }

      return false;
    }

    private void ExecuteAddItemCommand(object obj)
    {
      LabelEditDlg.IsEdit = false;
      // DialogResult is read right after IsOpen is set, so the dialog has closed by then; 1 means
      // the input was accepted.
      LabelEditDlg.IsOpen = true;
      if (LabelEditDlg.DialogResult == 1)
      {
        changesDone = true;
        // Input is trimmed and any ';' is dropped, for example "  Valve " becomes "Valve".
        var newItem = new CRevLabelSimpleItemVM(LabelEditDlg.InputValue1.Trim().Replace(";", string.Empty), true);
        newItem.IsActive = false;
        // AddNewItem followed by CommitNew inserts the item through the editable view, and Refresh
        // re-sorts it by Text1.
        AvailableLabels.Items.AddNewItem(newItem);
        AvailableLabels.Items.CommitNew();
        AvailableLabels.Items.Refresh();

        // ListCollectionView containing all labels also needs to be refreshed and moved to right position
        LabelCollectionView.Refresh();
        LabelCollectionView.MoveCurrentTo(newItem);
        // This is just placeholder to show the label until KIT elements are created
        var labelForSelected = newItem.Clone() as CRevLabelSimpleItemVM;
        // Only the clone is marked ADD, so the available item keeps its own Role while the
        // selected side shows the new label.
        labelForSelected.Role = (int)LabelStatus.ADD;
        AvailableLabels.AddToTargetList(labelForSelected);
      }
    }

    private void ExecuteEditItemCommand(object obj)
    {
      // Works on the current item of the available view, not the multi-selection;
      // CanExecuteEditItemCommand allows this only with fewer than two items selected.
      CRevLabelSimpleItemVM editItem = AvailableLabels?.Items?.CurrentItem as CRevLabelSimpleItemVM;
      if (editItem != null)
      {
        bool editConfirmed = true;
        // Editing original ones must be confirmed as it changes all schematic symbols and assemblies to use edited label
        if (editItem.IsNew == false)
        {
          string message = LocalString.Get(74308, "Are you sure you want to modify the selected item?");
          string warning = LocalString.Get(74309, "The label will be changed for all the schematic symbols and assemblies that has the label.");
          message = warning + " " + message;
          ConfirmCommandText = message;
          ConfirmCommandTitle = LocalString.Get(74310, "Edit Label");

          ConfirmCommand = true;
          ConfirmCommand = false;

          // Any answer other than Yes leaves the label and the dialog untouched.
          editConfirmed = ConfirmResult == MessageBoxResult.Yes;
        }

        if (editConfirmed == true)
        {
          LabelEditDlg.IsEdit = true;
          // Pre-fills the dialog so that IsLabelOk can accept unchanged text as the same label.
          LabelEditDlg.InputValue1 = editItem.Text1;
          LabelEditDlg.IsOpen = true;
          if (LabelEditDlg.DialogResult == 1)
          {
            changesDone = true;
            string newLabel = LabelEditDlg.InputValue1.Trim().Replace(";", string.Empty); // Because this is user input, lets replace ";" also here
            // The old text is kept to find the selected copy, which is a clone and still carries
            // the old Text1 after the rename below.
            string oldLabel = editItem.Text1;
            editItem.Text1 = newLabel;

            // Find if existing in target item
            var sameInTarget = AvailableLabels.TargetList.Items.Cast<SimpleItemVM>().ToList().FirstOrDefault(item => item.Text1.Equals(oldLabel));
            if (sameInTarget != null)
            {
              // Need to change it also in target as those are shown in Quick selection field
              sameInTarget.Text1 = newLabel;
            }
          }
        }
      }
    }

    /// <summary>
    /// Enabled only while InUse, with a current item and fewer than two selected items; a null
    /// AvailableLabels makes the count test false.
    /// </summary>
    private bool CanExecuteEditItemCommand(object obj)
    {
      if (InUse == false)
      {
        return false;
      }

      SimpleItemVM currentItem = AvailableLabels?.Items?.CurrentItem as SimpleItemVM;
      bool selected = AvailableLabels?.Items.SelectedItems.Count < 2;
      if (currentItem == null || selected == false)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Builds two views over currentLabels: LabelCollectionView sorted by Text1, and the available
    /// list, whose filter hides REMOVE items, whose copies for the target are clones, and whose
    /// item state changes mark the window dirty.
    /// </summary>
    private void CreateLabelList()
    {
      LabelCollectionView = new ListCollectionView(currentLabels);
      LabelCollectionView.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));

      changesDone = false;
      string targetHeader = LocalString.Get(74311, "Available Labels");
      AvailableLabels = new CRevLabelQuickSelectionListVM(targetHeader);
      AvailableLabels.SourceFilter = (item =>
      {
        if (item.Role == (int)LabelStatus.REMOVE)
        {
          return false;
        }
        return true;
      });
      AvailableLabels.SetDataSource(currentLabels);
      AvailableLabels.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));

      AvailableLabels.CopyFunc = (vmItem =>
      {
        return vmItem.Clone() as SimpleItemVM;
      });

      AvailableLabels.ItemStateChanged += AvailableLabelsItemStateChanged;

      targetHeader = LocalString.Get(74312, "Selected labels");
      SelectedLabels = AvailableLabels.CreateDuplicatingTargetList(targetHeader);
      SelectedLabels.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
      // Roles are reset only after this call, so the target list is built while the roles from the
      // constructor are still set.
      AvailableLabels.InitializeTargetList();

      // Reset role so that those are all old and valid labels.
      // This way reset labels have role "0" and in the end of Okay it is checked if new labels are added
      AvailableLabels.Items.Cast<SimpleItemVM>().ToList().ForEach(item =>
      {
        item.Role = 0;
      });
    }

    /// <summary>
    /// Validator for the edit dialog. Any ';' fails at once with ForbiddenCharCheck pulsed.
    /// Otherwise the trimmed text passes if, in edit mode, it equals the current item's text, or if
    /// no non-REMOVE available item has exactly that Text1. Example: with "Pump" present, adding
    /// "Pump " fails as a duplicate, while "pump" passes because Equals is case-sensitive.
    /// </summary>
    private bool IsLabelOk(string newLabel, bool isEdit)
    {
      bool ok = false;

      if (newLabel.Contains(";"))
      {
        ForbiddenCharCheck = true; // Trigger it
        ForbiddenCharCheck = false;
        return ok;
      }

      string labelTrimmed = newLabel.Trim();
      SimpleItemVM currentItem = null;
      if (isEdit == true)
      {
        currentItem = AvailableLabels?.Items?.CurrentItem as SimpleItemVM;
      }
      if (currentItem != null && currentItem.Text1.Equals(labelTrimmed))
      {
        // Nothing changes in edit
        ok = true;
      }
      else
      {
        // Labels marked REMOVE are skipped here, so their text may be reused.
        SimpleItemVM searched = AvailableLabels.Items.Cast<SimpleItemVM>().ToList().Find(item =>
        {
          if (item.Role != (int)LabelStatus.REMOVE && item.Text1.Equals(labelTrimmed))
          {
            return true;
          }
          return false;
        });

        ok = (searched == null);
      }

      if (ok == false)
      {
        DuplicateCheck = true; // Trigger it
        DuplicateCheck = false;
      }

      return ok;
    }

    /// <summary>
    /// Any item state change in the available list counts as an unsaved change for AskLoseChanges.
    /// </summary>
    private void AvailableLabelsItemStateChanged(object sender, EventArgs e)
    {
      changesDone = true;
    }
  }
}
