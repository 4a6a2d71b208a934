/*
 * Backs a dialog that lists the circuits of one panel as project circuits and schematic (sheet)
 * circuits, and lets the user link, insert, move, reset, delete and number them. Choosing a source
 * (fromProject or fromSheet) rebuilds the panel list; choosing a panel rebuilds the circuit rows,
 * and three filtered views read those same rows. Command handlers pass the selected rows to
 * m_dialogData, then refresh or rebuild the rows and set changesDone, which is what enables
 * saving. The numbering properties call one another through updateNextNumber, and m_selfChange
 * keeps those calls from bouncing back. Error flags are switched on and straight back off, so each
 * one rests false and a later failure can switch it on again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels {
  [DefaultMember("Item")]
  public partial class CRevSelectCircuitVM : WindowVM, IConfirmOnExitVM {
    /// <summary>
    /// Set by each successful edit handler and read by canSaveClickedExecute, so saving is possible
    /// only after an edit.
    /// </summary>
    bool m_changesDone;

    /// <summary>
    /// The panel last chosen while the project source was active; updatePanelList selects it again
    /// when the user switches back to that source.
    /// </summary>
    string m_activeProjectPanel;

    /// <summary>
    /// The panel last chosen while the sheet source was active, restored in the same way as the
    /// project panel.
    /// </summary>
    string m_activeSheetPanel;

    bool m_setPreselection;

    /// <summary>
    /// The rows of the current panel, rebuilt by initCircuitItemVMs; all three collection views
    /// wrap this one list, so a row's selection is the same in each of them.
    /// </summary>
    List<CRevCircuitItemVM> m_circuitItemVMs;

    /// <summary>
    /// Set by buttonDoubleClicked; nothing in this class sets it back to false.
    /// </summary>
    bool m_isButtonDoubleClicked;

    /// <summary>
    /// The command fields are only reached through the public properties below. The handlers and
    /// can-execute predicates whose names match them each take an object parameter that they
    /// ignore.
    /// </summary>
    RelayCommand m_setButtonClickedCmd;

    RelayCommand m_applyNumberButtonClickedCmd;

    RelayCommand m_clearNumberButtonClickedCmd;

    RelayCommand m_buttonDoubleClickedCmd;

    RelayCommand m_createLinkFromProjectClickedCmd;

    RelayCommand m_createLinkFromSchemaClickedCmd;

    RelayCommand m_insertLinkClickedCmd;

    RelayCommand m_removeLinkClickedCmd;

    RelayCommand m_moveClickedCmd;

    RelayCommand m_selectClickedCmd;

    RelayCommand m_resetCircuitClickedCmd;

    RelayCommand m_deleteCircuitClickedCmd;

    RelayCommand m_saveButtonClickedCmd;

    /// <summary>
    /// The model behind the dialog: its circuits, its panel lists, its document and a scratch list,
    /// selectedCircuits, which insertLinkClicked and removeLinkClicked fill before calling it and
    /// clear afterwards.
    /// </summary>
    internal CRevSetCircuitPropertiesDialogData m_dialogData;

    /// <summary>
    /// True while this class itself changes runningNumber or the prefix and suffix positions, so
    /// that those setters store the value without recomputing the next number or moving the other
    /// list again.
    /// </summary>
    protected bool m_selfChange;

    /// <summary>
    /// Static, so every instance shares one id; the static constructor creates a fresh GUID string
    /// for it once per process.
    /// </summary>
    protected static string m_setPropertiesVmId;

    protected Action m_saveAction;

    static CRevSelectCircuitVM() {
      m_setPropertiesVmId = Guid.NewGuid().ToString();
    }

    public bool changesDone {
      get => m_changesDone;
      set => m_changesDone = value;
    }

    public virtual CRevSetCircuitPropertiesVM setPropertiesDlg {
      get => PropertyValue<CRevSetCircuitPropertiesVM>("setPropertiesDlg");
      set => SetPropertyValue<CRevSetCircuitPropertiesVM>("setPropertiesDlg", value);
    }

    public virtual bool askLoseChangesOnClose {
      get => PropertyValue<bool>("askLoseChangesOnClose");
      set => SetPropertyValue<bool>("askLoseChangesOnClose", value);
    }

    public virtual MessageBoxResult cancelWarningResult {
      get => PropertyValue<MessageBoxResult>("cancelWarningResult");
      set => SetPropertyValue<MessageBoxResult>("cancelWarningResult", value);
    }

    public virtual bool showErrorSetProperties {
      get => PropertyValue<bool>("showErrorSetProperties");
      set => SetPropertyValue<bool>("showErrorSetProperties", value);
    }

    public virtual bool showErrorSelectCircuit {
      get => PropertyValue<bool>("showErrorSelectCircuit");
      set => SetPropertyValue<bool>("showErrorSelectCircuit", value);
    }

    public virtual bool showErrorPermissionToEdit {
      get => PropertyValue<bool>("showErrorPermissionToEdit");
      set => SetPropertyValue<bool>("showErrorPermissionToEdit", value);
    }

    public virtual bool showErrorInsert {
      get => PropertyValue<bool>("showErrorInsert");
      set => SetPropertyValue<bool>("showErrorInsert", value);
    }

    public virtual int selectedTab {
      get => PropertyValue<int>("selectedTab");
      set => SetPropertyValue<int>("selectedTab", value);
    }

    /// <summary>
    /// Project and sheet are kept mutually exclusive. Setting one to true clears the other and
    /// reloads the panels for the new source. Setting a source to false does nothing else, which
    /// can leave both false and the circuits view empty.
    /// </summary>
    public bool fromProject {
      get => PropertyValue<bool>("fromProject");
      set {
        // Returning on an unchanged value also stops the recursion, because the other setter
        // writes false back into this one.
        if (fromProject == value)
          return;
        SetPropertyValue<bool>("fromProject", value);
        if (value) {
          fromSheet = false;
          updatePanelList();
        }
      }
    }

    public bool fromSheet {
      get => PropertyValue<bool>("fromSheet");
      set {
        if (fromSheet == value)
          return;
        SetPropertyValue<bool>("fromSheet", value);
        if (value) {
          fromProject = false;
          updatePanelList();
        }
      }
    }

    /// <summary>
    /// A non-empty panel is stored as the active panel of its source; when fromProject is false it
    /// is stored for the sheet source. The rows are rebuilt even for a null or empty panel, and
    /// since no circuit then matches, the list ends up empty.
    /// </summary>
    public string selectedPanel {
      get => PropertyValue<string>("selectedPanel");
      set {
        SetPropertyValue<string>("selectedPanel", value);
        if (!string.IsNullOrEmpty(value)) {
          if (fromProject)
            activeProjectPanel = value;
          else
            activeSheetPanel = value;
        }
        updateCircuitList(value, false);
      }
    }

    /// <summary>
    /// When the user edits the running number, only the preview is recomputed (setNextNumber
    /// false). When updateNextNumber writes it back, m_selfChange is set, so no recursion follows.
    /// </summary>
    [RestorableProperty]
    public string runningNumber {
      get => PropertyValue<string>("runningNumber");
      set {
        SetPropertyValue<string>("runningNumber", value);
        if (!m_selfChange)
          updateNextNumber(false);
      }
    }

    public virtual bool isRunningNumberEnabled {
      get => PropertyValue<bool>("isRunningNumberEnabled");
      set => SetPropertyValue<bool>("isRunningNumberEnabled", value);
    }

    public virtual string nextNumber {
      get => PropertyValue<string>("nextNumber");
      set => SetPropertyValue<string>("nextNumber", value);
    }

    /// <summary>
    /// Loads the prefix and suffix sequences of the rule that is current in numberingRules (value
    /// itself is only checked for emptiness) from the document, selects the first of each, and then
    /// either disables the running number and shows a preview (mode 0) or enables it and asks for
    /// the next free number in the panel.
    /// </summary>
    [RestorableProperty]
    public string selectedRule {
      get => PropertyValue<string>("selectedRule");
      set {
        SetPropertyValue<string>("selectedRule", value);
        if (numberingRules.Count == 0 || numberingRules.CurrentItem == null)
          return;
        if (string.IsNullOrEmpty(value))
          return;
        List<string> prefixes = new List<string>();
        List<string> suffixes = new List<string>();
        int runningNumberMode = 0;
        SimpleItemVM rule = (SimpleItemVM)numberingRules.CurrentItem;
        // If the rule data can't be read, the old prefix and suffix lists stay as they are.
        if (!CRevCircuitNumber.getNumberingRuleData(m_dialogData.document, rule.Text1, ref prefixes, ref suffixes, ref runningNumberMode))
          return;
        numberingPrefix = createNumberingSequenceList(prefixes);
        if (numberingPrefix.Count != 0) {
          SimpleItemVM firstPrefix = (SimpleItemVM)numberingPrefix.GetItemAt(0);
          // A new ListCollectionView has its first item as current, so this setter syncs the
          // current suffix list to position 0 % count.
          selectedPrefix = firstPrefix.Text1;
        }
        numberingSuffix = createNumberingSequenceList(suffixes);
        if (numberingSuffix.Count != 0) {
          SimpleItemVM firstSuffix = (SimpleItemVM)numberingSuffix.GetItemAt(0);
          selectedSuffix = firstSuffix.Text1;
        }
        if (runningNumberMode == 0) {
          isRunningNumberEnabled = false;
          updateNextNumber(false);
        } else {
          isRunningNumberEnabled = true;
          updateNextNumber(true);
        }
      }
    }

    /// <summary>
    /// Ignored while there are no prefixes. Otherwise it keeps prefix and suffix in step by
    /// position modulo the suffix count: for example, prefix position 4 with 3 suffixes moves the
    /// suffix to position 1. The position is read from the list's current item, not from value.
    /// </summary>
    public string selectedPrefix {
      get => PropertyValue<string>("selectedPrefix");
      set {
        if (numberingPrefix == null || numberingPrefix.Count == 0)
          return;
        SetPropertyValue<string>("selectedPrefix", value);
        if (m_selfChange)
          return;
        if (numberingSuffix != null && numberingSuffix.Count != 0) {
          // Guards the move of the suffix list: if that move writes back into selectedSuffix, its
          // setter returns after storing the value. updateNextNumber clears the flag in its
          // finally, so the reset below it repeats that step.
          m_selfChange = true;
          numberingSuffix.MoveCurrentToPosition(numberingPrefix.CurrentPosition % numberingSuffix.Count);
          updateNextNumber(false);
          m_selfChange = false;
        } else {
          updateNextNumber(false);
        }
      }
    }

    /// <summary>
    /// The mirror of selectedPrefix: the prefix list follows the suffix position modulo the prefix
    /// count, under the same m_selfChange guard.
    /// </summary>
    public string selectedSuffix {
      get => PropertyValue<string>("selectedSuffix");
      set {
        if (numberingSuffix == null || numberingSuffix.Count == 0)
          return;
        SetPropertyValue<string>("selectedSuffix", value);
        if (m_selfChange)
          return;
        if (numberingPrefix != null && numberingPrefix.Count != 0) {
          m_selfChange = true;
          numberingPrefix.MoveCurrentToPosition(numberingSuffix.CurrentPosition % numberingPrefix.Count);
          updateNextNumber(false);
          m_selfChange = false;
        } else {
          updateNextNumber(false);
        }
      }
    }

    public virtual ListCollectionView numberingRules {
      get => PropertyValue<ListCollectionView>("numberingRules");
      set => SetPropertyValue<ListCollectionView>("numberingRules", value);
    }

    public virtual ListCollectionView numberingPrefix {
      get => PropertyValue<ListCollectionView>("numberingPrefix");
      set => SetPropertyValue<ListCollectionView>("numberingPrefix", value);
    }

    public virtual ListCollectionView numberingSuffix {
      get => PropertyValue<ListCollectionView>("numberingSuffix");
      set => SetPropertyValue<ListCollectionView>("numberingSuffix", value);
    }

    public virtual string moveToRow {
      get => PropertyValue<string>("moveToRow");
      set => SetPropertyValue<string>("moveToRow", value);
    }

    public string activeProjectPanel {
      get => m_activeProjectPanel;
      set => m_activeProjectPanel = value;
    }

    public string activeSheetPanel {
      get => m_activeSheetPanel;
      set => m_activeSheetPanel = value;
    }

    public bool setPreselection {
      get => m_setPreselection;
      set => m_setPreselection = value;
    }

    public List<CRevCircuitItemVM> circuitItemVMs {
      get => m_circuitItemVMs;
      set => m_circuitItemVMs = value;
    }

    /// <summary>
    /// Only moveToRow gets its own check: it must be a whole number of at least 1, and the moved
    /// block must fit before the last schematic row. For example, with last row 10 and 3 rows
    /// selected, 8 passes (8+3-1=10) and 9 fails (11&gt;10).
    /// </summary>
    public override string OnValidate(string propertyName) {
      if (propertyName != "moveToRow")
        return base.OnValidate(propertyName);
      if (string.IsNullOrEmpty(moveToRow))
        return CRevString.localStr(60028, "Only numbers allowed");
      // Any conversion failure, whether of the entry or of the last row's Text1 (a blank sheet row
      // throws), as well as an overflow, ends in the catch and returns "Only numbers allowed".
      try {
        int row = Convert.ToInt32(moveToRow);
        if (row < 1)
          return CRevString.localStr(60030, "Invalid value");
        if (schematicCircuits != null && schematicCircuits.Count != 0) {
          CRevCircuitItemVM lastItem = schematicCircuits.GetItemAt(schematicCircuits.Count - 1) as CRevCircuitItemVM;
          if (lastItem != null) {
            int lastRow = Convert.ToInt32(lastItem.Text1);
            if (row + schematicCircuits.SelectedCount - 1 > lastRow)
              return CRevString.localStr(60030, "Invalid value");
          }
        }
      } catch (Exception) {
        return CRevString.localStr(60028, "Only numbers allowed");
      }
      return string.Empty;
    }

    public bool isButtonDoubleClicked {
      get => m_isButtonDoubleClicked;
      set => m_isButtonDoubleClicked = value;
    }

    public RelayCommand setButtonClickedCmd {
      get => m_setButtonClickedCmd;
      set => m_setButtonClickedCmd = value;
    }

    public RelayCommand applyNumberButtonClickedCmd {
      get => m_applyNumberButtonClickedCmd;
      set => m_applyNumberButtonClickedCmd = value;
    }

    public RelayCommand clearNumberButtonClickedCmd {
      get => m_clearNumberButtonClickedCmd;
      set => m_clearNumberButtonClickedCmd = value;
    }

    public RelayCommand buttonDoubleClickedCmd {
      get => m_buttonDoubleClickedCmd;
      set => m_buttonDoubleClickedCmd = value;
    }

    public RelayCommand createLinkFromProjectClickedCmd {
      get => m_createLinkFromProjectClickedCmd;
      set => m_createLinkFromProjectClickedCmd = value;
    }

    public RelayCommand createLinkFromSchemaClickedCmd {
      get => m_createLinkFromSchemaClickedCmd;
      set => m_createLinkFromSchemaClickedCmd = value;
    }

    public RelayCommand insertLinkClickedCmd {
      get => m_insertLinkClickedCmd;
      set => m_insertLinkClickedCmd = value;
    }

    public RelayCommand removeLinkClickedCmd {
      get => m_removeLinkClickedCmd;
      set => m_removeLinkClickedCmd = value;
    }

    public RelayCommand moveClickedCmd {
      get => m_moveClickedCmd;
      set => m_moveClickedCmd = value;
    }

    public RelayCommand selectClickedCmd {
      get => m_selectClickedCmd;
      set => m_selectClickedCmd = value;
    }

    public RelayCommand resetCircuitClickedCmd {
      get => m_resetCircuitClickedCmd;
      set => m_resetCircuitClickedCmd = value;
    }

    public RelayCommand deleteCircuitClickedCmd {
      get => m_deleteCircuitClickedCmd;
      set => m_deleteCircuitClickedCmd = value;
    }

    public RelayCommand saveButtonClickedCmd {
      get => m_saveButtonClickedCmd;
      set => m_saveButtonClickedCmd = value;
    }

    public virtual CRevMultiSelListCollectionView<CRevCircuitItemVM> circuits {
      get => PropertyValue<CRevMultiSelListCollectionView<CRevCircuitItemVM>>("circuits");
      set => SetPropertyValue<CRevMultiSelListCollectionView<CRevCircuitItemVM>>("circuits", value);
    }

    public virtual CRevMultiSelListCollectionView<CRevCircuitItemVM> projectCircuits {
      get => PropertyValue<CRevMultiSelListCollectionView<CRevCircuitItemVM>>("projectCircuits");
      set => SetPropertyValue<CRevMultiSelListCollectionView<CRevCircuitItemVM>>("projectCircuits", value);
    }

    public virtual CRevMultiSelListCollectionView<CRevCircuitItemVM> schematicCircuits {
      get => PropertyValue<CRevMultiSelListCollectionView<CRevCircuitItemVM>>("schematicCircuits");
      set => SetPropertyValue<CRevMultiSelListCollectionView<CRevCircuitItemVM>>("schematicCircuits", value);
    }

    public virtual ListCollectionView panels {
      get => PropertyValue<ListCollectionView>("panels");
      set => SetPropertyValue<ListCollectionView>("panels", value);
    }

    public virtual ListCollectionView linkPanels {
      get => PropertyValue<ListCollectionView>("linkPanels");
      set => SetPropertyValue<ListCollectionView>("linkPanels", value);
    }

    public virtual bool ConfirmOnCancel() {
      return true;
    }

    /// <summary>
    /// Like the other predicates, this one first needs the view model to be in use, then checks its
    /// own conditions, and calls ValidateProperties last.
    /// </summary>
    protected bool canSetClickedExecute(object dmy) {
      if (!InUse)
        return false;
      if (circuits == null || circuits.Count == 0)
        return false;
      return this.ValidateProperties();
    }

    /// <summary>
    /// A number can be applied only while a next number has been computed, which updateNextNumber
    /// leaves empty when there is no rule or no running number.
    /// </summary>
    protected bool canApplyNumberClickedExecute(object dmy) {
      if (!InUse)
        return false;
      if (circuits == null || circuits.Count == 0)
        return false;
      if (string.IsNullOrEmpty(nextNumber))
        return false;
      return this.ValidateProperties();
    }

    protected bool canClearClickedExecute(object dmy) {
      if (!InUse)
        return false;
      if (circuits == null || circuits.Count == 0)
        return false;
      return this.ValidateProperties();
    }

    protected void buttonDoubleClicked(object obj) {
      isButtonDoubleClicked = true;
    }

    /// <summary>
    /// Resetting needs at least one selected schematic row and no selected row that is linked.
    /// </summary>
    protected bool canResetCircuitClickedExecute(object dmy) {
      if (!InUse)
        return false;
      if (schematicCircuits == null || schematicCircuits.Count == 0)
        return false;
      if (schematicCircuits.SelectedCount < 1)
        return false;
      foreach (CRevCircuitItemVM item in schematicCircuits.SelectedItems) {
        if (item.isLinked)
          return false;
      }
      return this.ValidateProperties();
    }

    protected bool canDeleteCircuitClickedExecute(object dmy) {
      if (!InUse)
        return false;
      if (schematicCircuits == null || schematicCircuits.Count == 0)
        return false;
      if (schematicCircuits.SelectedCount < 1)
        return false;
      return this.ValidateProperties();
    }

    /// <summary>
    /// Linking pairs project and schematic rows by their index in the two selections, so both lists
    /// need the same non-zero number of selected rows and none of those rows may already be linked.
    /// For example, 2 and 2 pass, while 2 and 3 fail.
    /// </summary>
    protected bool canCreateLinkExecute(object dmy) {
      if (!InUse)
        return false;
      if (projectCircuits == null || projectCircuits.Count == 0)
        return false;
      if (schematicCircuits == null || schematicCircuits.Count == 0)
        return false;
      foreach (CRevCircuitItemVM item in projectCircuits.SelectedItems) {
        if (item.isLinked)
          return false;
      }
      foreach (CRevCircuitItemVM item in schematicCircuits.SelectedItems) {
        if (item.isLinked)
          return false;
      }
      if (projectCircuits.SelectedCount == 0 || schematicCircuits.SelectedCount == 0)
        return false;
      if (projectCircuits.SelectedCount != schematicCircuits.SelectedCount)
        return false;
      return this.ValidateProperties();
    }

    /// <summary>
    /// Inserting needs at least one unlinked selected project row, plus exactly one selected
    /// schematic row, which marks the insert position.
    /// </summary>
    protected bool canInsertLinkExecute(object dmy) {
      if (!InUse)
        return false;
      if (projectCircuits == null || projectCircuits.Count == 0)
        return false;
      if (schematicCircuits == null || schematicCircuits.Count == 0)
        return false;
      foreach (CRevCircuitItemVM item in projectCircuits.SelectedItems) {
        if (item.isLinked)
          return false;
      }
      if (projectCircuits.SelectedCount < 1)
        return false;
      if (schematicCircuits.SelectedCount != 1)
        return false;
      return this.ValidateProperties();
    }

    /// <summary>
    /// Moving needs a valid moveToRow and a selection whose row numbers rise by exactly one: rows
    /// 3,4,5 pass, while 3,5 or 5,4 fail. previousRow 0 marks the first item.
    /// </summary>
    protected bool canMoveExecute(object dmy) {
      if (!InUse)
        return false;
      if (!string.IsNullOrEmpty(OnValidate("moveToRow")))
        return false;
      if (schematicCircuits == null)
        return false;
      if (schematicCircuits.SelectedCount == 0)
        return false;
      int previousRow = 0;
      foreach (CRevCircuitItemVM item in schematicCircuits.SelectedItems) {
        int row = Convert.ToInt32(item.Text1);
        if (previousRow != 0 && previousRow + 1 != row)
          return false;
        previousRow = row;
      }
      return this.ValidateProperties();
    }

    /// <summary>
    /// Jumping to partners needs a selection in at least one list, and every selected row in both
    /// lists must be linked.
    /// </summary>
    protected bool canSelectExecute(object dmy) {
      if (!InUse)
        return false;
      if (projectCircuits == null || projectCircuits.Count == 0)
        return false;
      if (schematicCircuits == null || schematicCircuits.Count == 0)
        return false;
      if (projectCircuits.SelectedCount < 1 && schematicCircuits.SelectedCount < 1)
        return false;
      foreach (CRevCircuitItemVM item in projectCircuits.SelectedItems) {
        if (!item.isLinked)
          return false;
      }
      foreach (CRevCircuitItemVM item in schematicCircuits.SelectedItems) {
        if (!item.isLinked)
          return false;
      }
      return this.ValidateProperties();
    }

    /// <summary>
    /// For each index-matched pair, the schematic row's data is linked from the project circuit, so
    /// edit permission is checked on the schematic side. The first failure returns at once: pairs
    /// handled before it keep their links, but refreshSelectedItems and changesDone are skipped.
    /// </summary>
    protected void createLinkFromProjectClicked(object obj) {
      for (int i = 0; i < projectCircuits.SelectedItems.Count; i++) {
        CRevCircuitItemVM projectItem = projectCircuits.SelectedItems[i];
        CRevCircuitItemVM schematicItem = schematicCircuits.SelectedItems[i];
        if (!schematicItem.circuitData.PermissionToEdit) {
          showErrorPermissionToEdit = true;
          showErrorPermissionToEdit = false;
          return;
        }
        CRevProjectCircuit projectCircuit = projectItem.circuitData as CRevProjectCircuit;
        CRevSchematicCircuit schematicCircuit = schematicItem.circuitData as CRevSchematicCircuit;
        if (projectCircuit == null || schematicCircuit == null || !m_dialogData.linkCircuitsFromProject(projectCircuit, schematicCircuit)) {
          showErrorSetProperties = true;
          showErrorSetProperties = false;
          return;
        }
        // The two rows point at each other, so isLinked and selectClicked can reach the partner
        // from either side.
        projectItem.linkedCircuitItem = schematicItem;
        schematicItem.linkedCircuitItem = projectItem;
      }
      refreshSelectedItems();
      changesDone = true;
    }

    /// <summary>
    /// The mirror of createLinkFromProjectClicked: the data flows from the schematic, so permission
    /// is checked on the project row.
    /// </summary>
    protected void createLinkFromSchemaClicked(object obj) {
      for (int i = 0; i < projectCircuits.SelectedItems.Count; i++) {
        CRevCircuitItemVM projectItem = projectCircuits.SelectedItems[i];
        CRevCircuitItemVM schematicItem = schematicCircuits.SelectedItems[i];
        if (!projectItem.circuitData.PermissionToEdit) {
          showErrorPermissionToEdit = true;
          showErrorPermissionToEdit = false;
          return;
        }
        CRevProjectCircuit projectCircuit = projectItem.circuitData as CRevProjectCircuit;
        CRevSchematicCircuit schematicCircuit = schematicItem.circuitData as CRevSchematicCircuit;
        if (projectCircuit == null || schematicCircuit == null || !m_dialogData.linkCircuitsFromSchema(projectCircuit, schematicCircuit)) {
          showErrorSetProperties = true;
          showErrorSetProperties = false;
          return;
        }
        projectItem.linkedCircuitItem = schematicItem;
        schematicItem.linkedCircuitItem = projectItem;
      }
      refreshSelectedItems();
      changesDone = true;
    }

    /// <summary>
    /// insertIndex is zero-based; a selected row "5" gives 4. Permission is checked on every
    /// numbered schematic row of the panel whose row number is at least insertIndex (rows 4 and up
    /// in that example), and on every selected project circuit. Blank sheet rows are skipped.
    /// </summary>
    protected void insertLinkClicked(object obj) {
      bool permissionToEdit = true;
      int insertIndex = Convert.ToInt32(schematicCircuits.SelectedItems[0].Text1) - 1;
      foreach (CRevCircuitItemVM item in schematicCircuits) {
        if (string.IsNullOrEmpty(item.Text1))
          continue;
        if (item.circuitData.panelName.Equals(selectedPanel) && Convert.ToInt32(item.Text1) >= insertIndex && !item.circuitData.PermissionToEdit)
          permissionToEdit = false;
      }
      foreach (CRevCircuitItemVM item in projectCircuits.SelectedItems) {
        m_dialogData.selectedCircuits.Add(item.circuitData);
        if (!item.circuitData.PermissionToEdit)
          permissionToEdit = false;
      }
      if (!permissionToEdit) {
        showErrorPermissionToEdit = true;
        showErrorPermissionToEdit = false;
      } else if (m_dialogData.insertCircuits(selectedPanel, insertIndex)) {
        updateCircuitList(selectedPanel, true);
        changesDone = true;
      } else {
        showErrorInsert = true;
        showErrorInsert = false;
      }
      // The scratch list is emptied on every path, so the next command starts with no leftover
      // circuits.
      m_dialogData.selectedCircuits.Clear();
    }

    /// <summary>
    /// Walks the unfiltered row list, so selected rows in both lists are unlinked. When removeLinks
    /// fails, no error flag is raised and the rows keep their links.
    /// </summary>
    protected void removeLinkClicked(object obj) {
      bool permissionToEdit = true;
      foreach (CRevCircuitItemVM item in circuitItemVMs) {
        if (item.IsSelected) {
          m_dialogData.selectedCircuits.Add(item.circuitData);
          if (!item.circuitData.PermissionToEdit)
            permissionToEdit = false;
        }
      }
      if (!permissionToEdit) {
        showErrorPermissionToEdit = true;
        showErrorPermissionToEdit = false;
      } else if (m_dialogData.removeLinks()) {
        foreach (CRevCircuitItemVM item in circuitItemVMs) {
          if (item.IsSelected)
            item.removeLink();
        }
        changesDone = true;
      }
      m_dialogData.selectedCircuits.Clear();
    }

    /// <summary>
    /// Rows are zero-based here, and permission is checked over the whole span the block passes
    /// through. For example, rows 2-3 moved to row 6 give from=1, to=5 and a span of 1..6; rows 6-7
    /// moved to row 2 give from=5, to=1 and the same span.
    /// </summary>
    protected void moveClicked(object obj) {
      bool permissionToEdit = true;
      int fromIndex = Convert.ToInt32(schematicCircuits.SelectedItems[0].Text1) - 1;
      int toIndex = Convert.ToInt32(moveToRow) - 1;
      int firstIndex, lastIndex;
      if (fromIndex < toIndex) {
        firstIndex = fromIndex;
        lastIndex = toIndex + schematicCircuits.SelectedCount - 1;
      } else {
        firstIndex = toIndex;
        lastIndex = fromIndex + schematicCircuits.SelectedCount - 1;
      }
      foreach (CRevCircuitItemVM item in schematicCircuits) {
        if (string.IsNullOrEmpty(item.Text1))
          continue;
        int row = Convert.ToInt32(item.Text1);
        if (item.circuitData.panelName.Equals(selectedPanel) && row - 1 >= firstIndex && row - 1 <= lastIndex && !item.circuitData.PermissionToEdit)
          permissionToEdit = false;
      }
      if (!permissionToEdit) {
        showErrorPermissionToEdit = true;
        showErrorPermissionToEdit = false;
      } else if (m_dialogData.moveCircuits(selectedPanel, fromIndex, toIndex, schematicCircuits.SelectedCount)) {
        // Rebuilding replaces the row objects, and clearing the selection of the new schematic
        // view leaves no rows selected after the move.
        updateCircuitList(selectedPanel, true);
        clearSelections(schematicCircuits);
        changesDone = true;
      }
    }

    /// <summary>
    /// Switching the partner off and then on makes its IsSelected change even if it was already
    /// selected. The loop walks the unfiltered rows, so rows selected in either list are handled.
    /// </summary>
    protected void selectClicked(object obj) {
      foreach (CRevCircuitItemVM item in circuitItemVMs) {
        if (item.IsSelected && item.isLinked) {
          item.linkedCircuitItem.IsSelected = false;
          item.linkedCircuitItem.IsSelected = true;
        }
      }
    }

    protected void resetCircuitClicked(object obj) {
      // All selected rows are checked before anything is changed, so a single row without
      // permission stops the whole reset.
      if (!checkPermissionToEdit(schematicCircuits.SelectedItems))
        return;
      List<CRevCircuit> modelCircuits = getModelCircuits(schematicCircuits.SelectedItems);
      if (m_dialogData.resetCircuits(modelCircuits)) {
        refreshSelectedItems();
        changesDone = true;
      }
    }

    protected void deleteCircuitClicked(object obj) {
      if (!checkPermissionToEdit(schematicCircuits.SelectedItems))
        return;
      List<CRevCircuit> modelCircuits = getModelCircuits(schematicCircuits.SelectedItems);
      // The result of deleteCircuits isn't checked: the rows lose their links and changesDone is
      // set either way.
      m_dialogData.deleteCircuits(modelCircuits);
      foreach (CRevCircuitItemVM item in schematicCircuits.SelectedItems)
        item.removeLink();
      changesDone = true;
    }

    protected bool canSaveClickedExecute(object dmy) {
      if (!InUse)
        return false;
      if (!changesDone)
        return false;
      return this.ValidateProperties();
    }

    /// <summary>
    /// Shows the rows of the selected panel that come from the active source; with neither source
    /// set, no row shows. Blank sheet rows carry a schematic circuit, so they appear for the sheet
    /// source.
    /// </summary>
    protected bool circuitItemVisibility(object obj) {
      CRevCircuitItemVM item = obj as CRevCircuitItemVM;
      if (item != null && item.circuitData.panelName == selectedPanel) {
        if (fromProject && item.circuitData.isProjectCircuit)
          return true;
        if (fromSheet && !item.circuitData.isProjectCircuit)
          return true;
      }
      return false;
    }

    protected bool projectCircuitItemVisibility(object obj) {
      CRevCircuitItemVM item = obj as CRevCircuitItemVM;
      return item != null && item.circuitData.panelName == selectedPanel && item.circuitData.isProjectCircuit;
    }

    protected bool schematicCircuitItemVisibility(object obj) {
      CRevCircuitItemVM item = obj as CRevCircuitItemVM;
      return item != null && item.circuitData.panelName == selectedPanel && !item.circuitData.isProjectCircuit;
    }

    /// <summary>
    /// With setNextNumber false, it formats a preview from the document's rule with the current
    /// prefix index, suffix index and running number. With true, it asks the dialog data for the
    /// next free number in the panel and writes the running number and both list positions back.
    /// m_selfChange is held for the whole call and cleared in finally, also on the early return.
    /// </summary>
    protected void updateNextNumber(bool setNextNumber) {
      m_selfChange = true;
      try {
        if (numberingRules == null || numberingRules.Count == 0 || runningNumber.Length == 0) {
          nextNumber = string.Empty;
          return;
        }
        string number = null;
        // A running number that isn't numeric makes Convert.ToInt32 throw out of this method; the
        // finally still clears the flag.
        int running = Convert.ToInt32(runningNumber);
        int prefixIndex = 0;
        if (numberingPrefix != null && numberingPrefix.Count != 0)
          prefixIndex = numberingPrefix.CurrentPosition;
        int suffixIndex = 0;
        if (numberingSuffix != null && numberingSuffix.Count != 0)
          suffixIndex = numberingSuffix.CurrentPosition;
        SimpleItemVM rule = (SimpleItemVM)numberingRules.CurrentItem;
        if (!setNextNumber) {
          if (CRevCircuitNumber.getCircuitNumber(m_dialogData.document, rule.Text1, ref number, ref prefixIndex, ref suffixIndex, ref running))
            nextNumber = number;
        } else if (m_dialogData.getNextFreeNumber(selectedPanel, rule.Text1, ref number, ref prefixIndex, ref suffixIndex, ref running)) {
          nextNumber = number;
          runningNumber = Convert.ToString(running);
          if (numberingPrefix != null && numberingPrefix.Count != 0)
            numberingPrefix.MoveCurrentToPosition(prefixIndex);
          if (numberingSuffix != null && numberingSuffix.Count != 0)
            numberingSuffix.MoveCurrentToPosition(suffixIndex);
        }
      } finally {
        m_selfChange = false;
      }
    }

    /// <summary>
    /// Adds one row for each circuit of the panel, plus a row for its linked circuit. The partners
    /// point at each other only when the partner row is added new here; whether Contains finds a
    /// duplicate depends on the row type's equality.
    /// </summary>
    protected void initCircuitItemVMs(string panelName) {
      circuitItemVMs = new List<CRevCircuitItemVM>();
      List<string> sheetNumbers = new List<string>();
      foreach (CRevCircuit circuit in m_dialogData.circuits) {
        if (circuit.panelName != panelName)
          continue;
        CRevCircuitItemVM item = new CRevCircuitItemVM(circuit);
        if (!circuitItemVMs.Contains(item))
          circuitItemVMs.Add(item);
        if (item.isLinked) {
          CRevCircuitItemVM linkedItem = new CRevCircuitItemVM(circuit.linkedCircuit);
          if (!circuitItemVMs.Contains(linkedItem)) {
            circuitItemVMs.Add(linkedItem);
            item.linkedCircuitItem = linkedItem;
            linkedItem.linkedCircuitItem = item;
          }
        }
        // The first schematic circuit of each sheet number is followed by a blank row with Role 2.
        // Handlers that read row numbers skip rows whose Text1 is empty.
        if (!item.circuitData.isProjectCircuit && !sheetNumbers.Contains(item.sheetNumber)) {
          CRevCircuitItemVM sheetItem = new CRevCircuitItemVM(circuit);
          sheetItem.Text1 = "";
          sheetItem.Role = 2;
          circuitItemVMs.Add(sheetItem);
          sheetNumbers.Add(item.sheetNumber);
        }
      }
    }

    /// <summary>
    /// Lists the panels of the active source and selects the one last used there, else the first.
    /// </summary>
    protected void updatePanelList() {
      List<string> panelNames = fromProject ? m_dialogData.projectPanels : m_dialogData.sheetPanels;
      string activePanel = fromProject ? activeProjectPanel : activeSheetPanel;
      panels = new ListCollectionView(panelNames);
      if (!string.IsNullOrEmpty(activePanel) && panelNames.Contains(activePanel))
        panels.MoveCurrentTo(activePanel);
      else
        panels.MoveCurrentToFirst();
      // Assigning selectedPanel stores it as the source's active panel and rebuilds the circuit
      // rows; an empty panel list leaves it null.
      selectedPanel = panels.CurrentItem as string;
    }

    /// <summary>
    /// Rebuilds the circuit rows of the panel; after an edit of the panel (reload) the rows
    /// show the circuits' new values.
    /// </summary>
    protected void updateCircuitList(string panelName, bool reload) {
      initCircuitItemVMs(panelName);
      if (reload) {
        foreach (CRevCircuitItemVM item in circuitItemVMs)
          item.refresh();
      }
      // All three views wrap the same list: circuits follows the active source, while
      // projectCircuits and schematicCircuits ignore it and filter only by panel and kind.
      circuits = new CRevMultiSelListCollectionView<CRevCircuitItemVM>(circuitItemVMs);
      circuits.Filter = new Predicate<object>(circuitItemVisibility);
      projectCircuits = new CRevMultiSelListCollectionView<CRevCircuitItemVM>(circuitItemVMs);
      projectCircuits.Filter = new Predicate<object>(projectCircuitItemVisibility);
      schematicCircuits = new CRevMultiSelListCollectionView<CRevCircuitItemVM>(circuitItemVMs);
      schematicCircuits.Filter = new Predicate<object>(schematicCircuitItemVisibility);
    }

    /// <summary>
    /// Wraps each string as a row in the order given; a non-empty result starts with its first item
    /// as current, which selectedRule relies on.
    /// </summary>
    protected static ListCollectionView createNumberingSequenceList(List<string> sequence) {
      List<SimpleItemVM> items = new List<SimpleItemVM>();
      foreach (string text in sequence)
        items.Add(new SimpleItemVM(text));
      return new ListCollectionView(items);
    }

    /// <summary>
    /// Shows the new values of the selected rows and of the rows linked to them.
    /// </summary>
    protected void refreshSelectedItems() {
      foreach (CRevCircuitItemVM item in circuitItemVMs) {
        if (!item.IsSelected)
          continue;
        item.refresh();
        if (item.linkedCircuitItem != null)
          item.linkedCircuitItem.refresh();
      }
    }

    /// <summary>
    /// Only rows that pass the view's filter are visited, so rows hidden by the filter keep their
    /// selection.
    /// </summary>
    protected static void clearSelections(CRevMultiSelListCollectionView<CRevCircuitItemVM> circuitList) {
      foreach (CRevCircuitItemVM item in circuitList)
        item.IsSelected = false;
    }

    /// <summary>
    /// Stops at the first row without edit permission, raises the flag once and returns false; an
    /// empty list returns true.
    /// </summary>
    protected bool checkPermissionToEdit(IList<CRevCircuitItemVM> circuitVMs) {
      foreach (CRevCircuitItemVM item in circuitVMs) {
        if (!item.circuitData.PermissionToEdit) {
          showErrorPermissionToEdit = true;
          showErrorPermissionToEdit = false;
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Keeps the order of the given rows, one circuit per row, so the dialog data receives them as
    /// they were selected.
    /// </summary>
    protected List<CRevCircuit> getModelCircuits(IList<CRevCircuitItemVM> circuitVMs) {
      List<CRevCircuit> modelCircuits = new List<CRevCircuit>();
      foreach (CRevCircuitItemVM item in circuitVMs)
        modelCircuits.Add(item.circuitData);
      return modelCircuits;
    }
  }
}
