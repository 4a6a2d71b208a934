/*
 * Backs a dialog for picking one classification code from a national or system classification tree
 * for one or more product groups. A constructor builds a tree VM from the ClassificationRoot. The
 * constructor taking a selected guid then marks each node as mapped or not to the part class,
 * prunes unmapped branches in the model and rebuilds the tree, and finally selects the stored code
 * and may expand everything. Selecting a node fills the information panel through setInfoPanel.
 * The filter text, OK and remove commands all act on the same classificationTree. m_partClasses
 * and m_classificationType, set at construction, drive both the mapping pass and the texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using ClassificationType = Welvidor.BelviLix.ViewModels.CRevClassificationBasicTreeItemVM.ClassificationType;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  public partial class CRevClassificationBasicVM : WindowVM, IConfirmOnExitVM
  {
    /// <summary>
    /// Shared by every instance: the static constructor fills it once with a new GUID string,
    /// exposed as vmGuid.
    /// </summary>
    protected static string m_VmId;
    /// <summary>
    /// Part classes the codes must be mapped to; national mapping checks only the first entry,
    /// system mapping requires all of them.
    /// </summary>
    protected List<int> m_partClasses;
    /// <summary>
    /// True when the dialog serves several products; together with m_selectionDiffers it decides
    /// whether the first selection rewrites infoText.
    /// </summary>
    protected bool m_forMultipleProducts;
    /// <summary>
    /// Cleared by the first selection in onClassificationSelected, so the info text is rewritten at
    /// most once.
    /// </summary>
    protected bool m_selectionDiffers;
    /// <summary>
    /// Filter text that classifFilterString does not pass on to the tree; the protected constructor
    /// sets it to empty.
    /// </summary>
    protected string m_defaultSrchTxt;
    protected CRevClassificationBasicTreeItemVM.ClassificationType m_classificationType;
    /// <summary>
    /// In onClassificationSelected, chooses the instance system-classification labels over the
    /// plain system ones for level-4 nodes.
    /// </summary>
    protected bool m_isElecSystemClassification;

    /// <summary>
    /// Builds the tree of the given type from the root without pruning or preselection; the passed
    /// list replaces the empty one the chained constructor created, so the instance keeps the
    /// caller's list object.
    /// </summary>
    public CRevClassificationBasicVM(ClassificationRoot classificationRoot, List<int> partClasses, bool expandAll, CRevClassificationBasicTreeItemVM.ClassificationType classifType)
      : this(classificationRoot, classifType)
    {
      m_partClasses = partClasses;
      createClassificationTree(classificationRoot, (int) classifType);
      if (expandAll)
        classificationTree.ExpandAllCmd.Execute((object) null);
      GC.KeepAlive((object) this);
    }

    public CRevClassificationBasicVM(ClassificationRoot classificationRoot, string selectedGuid, int partClass, bool isMultipleProducts, bool isSame, bool expandAll, CRevClassificationBasicTreeItemVM.ClassificationType classifType)
      : this(classificationRoot, classifType)
    {
      // The chained constructor created the empty list, so this single part class becomes
      // m_partClasses[0], the entry national mapping checks.
      m_partClasses.Add(partClass);
      m_forMultipleProducts = isMultipleProducts;
      m_selectionDiffers = !isSame;
      infoText = string.Empty;
      // The info strip is shown only for multiple products; for a single product infoText stays
      // empty.
      showInfoText = isMultipleProducts;
      if (isMultipleProducts)
      {
        infoText = CRevString.localStr(71226, "The dialog is opened for selecting a national classification code for multiple products.");
        // When the products carry different codes, a second sentence is appended explaining why no
        // value is preselected; onClassificationSelected drops it again after the first selection.
        if (m_selectionDiffers)
        {
          infoText = infoText + " ";
          infoText = infoText + CRevString.localStr(71228, "The selected value cannot be shown as it is not the same for all the products.");
        }
      }
      // Order matters: the tree must exist before pruning, and pruning rebuilds it, so selecting
      // by guid comes after the rebuild and searches the pruned items.
      createClassificationTree(classificationRoot);
      removeIrrelevantMapping();
      if (!string.IsNullOrEmpty(selectedGuid))
        selectItemByGuid(selectedGuid);
      if (expandAll)
        classificationTree.ExpandAllCmd.Execute((object) null);
      GC.KeepAlive((object) this);
    }

    public CRevClassificationBasicVM()
    {
    }

    /// <summary>
    /// The part both constructors share: the classification type, an empty part class list, the
    /// info panel and the OK and remove commands; the tree is built by the caller.
    /// </summary>
    protected CRevClassificationBasicVM(ClassificationRoot classificationRoot, CRevClassificationBasicTreeItemVM.ClassificationType classifType)
    {
      m_classificationType = classifType;
      m_partClasses = new List<int>();
      m_defaultSrchTxt = string.Empty;
      classificationInfoPanel = new CRevInformationPanelVM();
      okButtonClickedCmd = new RelayCommand(okButtonCmdExecute, canOkClickedExecute);
      removeCmd = new RelayCommand(removeCommand, canRemoveCommandExecute);
    }

    protected void createClassificationTree(ClassificationRoot classificationRoot)
    {
      // Uses the type stored by the protected constructor.
      createClassificationTree(classificationRoot, (int) m_classificationType);
    }

    /// <summary>
    /// A new tree of the given classification type built from the root.
    /// </summary>
    protected void createClassificationTree(ClassificationRoot classificationRoot, int classifType)
    {
      CRevClassificationBasicTreeVM tree = new CRevClassificationBasicTreeVM();
      tree.setClassificationType(classifType);
      tree.createClassificationTree(classificationRoot);
      classificationTree = tree;
    }

    /// <summary>
    /// Prunes the branches that hold no code mapped to the product group(s) and rebuilds the
    /// tree from what is left.
    /// </summary>
    protected void removeIrrelevantMapping()
    {
      if (classificationTree == null)
        return;
      // ignoreInvalidBranches edits the model in place and returns the same root, which the
      // existing tree then rebuilds from.
      classificationTree.createClassificationTree(ignoreInvalidBranches(classificationTree.model));
    }

    /// <summary>
    /// Selects the node of the classification with the guid; nothing when the tree has none.
    /// </summary>
    protected void selectItemByGuid(string guid)
    {
      if (classificationTree == null)
        return;
      // Top-level items are searched in order and the first hit is selected; items that are not
      // CRevClassificationBasicTreeItemVM are skipped through the null-conditional call.
      foreach (TreeItemVM top in classificationTree.Items)
      {
        CRevClassificationBasicTreeItemVM item = (top as CRevClassificationBasicTreeItemVM)?.getItemByGuid(guid);
        if (item != null)
        {
          item.IsSelected = true;
          return;
        }
      }
    }

    /// <summary>
    /// Same value for every instance, created once per process by the static constructor.
    /// </summary>
    public static string vmGuid => m_VmId;

    public virtual string title
    {
      get => PropertyValue<string>(nameof (title));
      set => SetPropertyValue(nameof (title), value);
    }

    public virtual string removeText
    {
      get => PropertyValue<string>(nameof (removeText));
      set => SetPropertyValue(nameof (removeText), value);
    }

    public virtual string mappingText
    {
      get => PropertyValue<string>(nameof (mappingText));
      set => SetPropertyValue(nameof (mappingText), value);
    }

    public virtual string mappedToText
    {
      get => PropertyValue<string>(nameof (mappedToText));
      set => SetPropertyValue(nameof (mappedToText), value);
    }

    public virtual string mappedFromText
    {
      get => PropertyValue<string>(nameof (mappedFromText));
      set => SetPropertyValue(nameof (mappedFromText), value);
    }

    public virtual string propText
    {
      get => PropertyValue<string>(nameof (propText));
      set => SetPropertyValue(nameof (propText), value);
    }

    public virtual bool hideNonSysClassFunc
    {
      get => PropertyValue<bool>(nameof (hideNonSysClassFunc));
      set => SetPropertyValue(nameof (hideNonSysClassFunc), value);
    }

    public virtual CRevInformationPanelVM classificationInfoPanel
    {
      get => PropertyValue<CRevInformationPanelVM>(nameof (classificationInfoPanel));
      set => SetPropertyValue(nameof (classificationInfoPanel), value);
    }

    public virtual CRevClassificationBasicTreeVM classificationTree
    {
      get => PropertyValue<CRevClassificationBasicTreeVM>(nameof (classificationTree));
      set => SetPropertyValue(nameof (classificationTree), value);
    }

    public virtual bool showInfoText
    {
      get => PropertyValue<bool>(nameof (showInfoText));
      set => SetPropertyValue(nameof (showInfoText), value);
    }

    public virtual string infoText
    {
      get => PropertyValue<string>(nameof (infoText));
      set => SetPropertyValue(nameof (infoText), value);
    }

    public string classifFilterString
    {
      get => PropertyValue<string>(nameof (classifFilterString));
      set
      {
        SetPropertyValue(nameof (classifFilterString), value);
        // The filter reaches the tree only when the text differs from m_defaultSrchTxt and a tree
        // exists; the value itself is stored either way. Example: with the default empty, typing
        // "pum" filters, while setting "" is only stored.
        if (value != m_defaultSrchTxt && classificationTree != null)
          classificationTree.ApplyFilter(value);
        GC.KeepAlive((object) this);
      }
    }

    public RelayCommand okButtonClickedCmd { get; set; }

    public RelayCommand removeCmd { get; set; }

    public bool changesDone
    {
      get
      {
        int treeChanged;
        // True only when a tree exists and reports changes; with no tree the result is false.
        if (classificationTree != null && classificationTree.changesDone)
          treeChanged = 1;
        else
          treeChanged = 0;
        bool result;
        int changed = (treeChanged != 0 ? 1 : 0);
        GC.KeepAlive((object) this);
        result = changed != 0;
        return result;
      }
    }

    public virtual bool isEditable
    {
      get => PropertyValue<bool>(nameof (isEditable));
      set => SetPropertyValue(nameof (isEditable), value);
    }

    public virtual bool ConfirmOnOK() => true;

    public virtual bool ConfirmOnCancel() => true;

    public Classification getSelectedClassification()
    {
      Classification classification;
      // Returns null unless a tree, a selected item and its model all exist; the model is cast to
      // Classification.
      if (classificationTree != null && classificationTree.SelectedItem != null && classificationTree.SelectedItem.Model != null)
      {
        classification = (Classification) classificationTree.SelectedItem.Model;
        GC.KeepAlive((object) this);
      }
      else
        classification = (Classification) null;
      return classification;
    }

    /// <summary>
    /// Fills the info panel from the chosen Classification and marks the tree changed when the
    /// dialog is read-only. On the first selection in a multi-product dialog whose products differ,
    /// it also resets infoText to the plain message.
    /// </summary>
    public virtual void onClassificationSelected(
      object sender,
      TreeItemVMEventArgs args)
    {
      Classification classification = (Classification) null;
      Dictionary<string, string> infoRows = (Dictionary<string, string>) null;
      if (args.Item is CRevClassificationBasicTreeItemVM classificationBasicTreeItemVm && classificationBasicTreeItemVm.Model != null)
      {
        classification = (Classification) classificationBasicTreeItemVm.Model;
        // Detailed rows are built only for level-4 nodes and only when the panel has an Info4
        // part; the rows name the grandparent and parent descriptions, and a missing ancestor
        // yields an empty string instead of failing.
        if (classificationInfoPanel.Info4 != null && classification.Level == 4)
        {
          infoRows = new Dictionary<string, string>();
          // Only the system type adds rows; for other types an empty dictionary is passed on.
          // Example: a national level-4 node reaches setInfoPanel with code, abbreviation,
          // description and zero rows.
          switch (m_classificationType)
          {
            case ClassificationType.SystemClassification:
              if (m_isElecSystemClassification)
              {
                infoRows.Add(CRevString.localStr(71265, "MC Instance System Classification") + ":", classification.Parent != null && classification.Parent.Parent != null ? classification.Parent.Parent.Description : string.Empty);
                infoRows.Add(CRevString.localStr(71266, "MC Instance System Classification Class") + ":", classification.Parent != null ? classification.Parent.Description : string.Empty);
                infoRows.Add(CRevString.localStr(71267, "MC Instance System Classification Type Code") + ":", classification.Code);
                infoRows.Add(CRevString.localStr(71268, "MC Instance System Classification Type") + ":", classification.Description);
                infoRows.Add(CRevString.localStr(71269, "MC Instance System Classification Abbreviation") + ":", classification.Abbreviation);
                break;
              }
              infoRows.Add(CRevString.localStr(74356, "MC System Classification") + ":", classification.Parent != null && classification.Parent.Parent != null ? classification.Parent.Parent.Description : string.Empty);
              infoRows.Add(CRevString.localStr(74393, "MC System Classification Class") + ":", classification.Parent != null ? classification.Parent.Description : string.Empty);
              infoRows.Add(CRevString.localStr(74394, "MC System Classification Type Code") + ":", classification.Code);
              infoRows.Add(CRevString.localStr(74395, "MC System Classification Type") + ":", classification.Description);
              infoRows.Add(CRevString.localStr(74396, "MC System Classification Abbreviation") + ":", classification.Abbreviation);
              break;
          }
          setInfoPanel(classification.Code, classification.Abbreviation, classification.Description, infoRows);
        }
        else
          setInfoPanel(classification.Code, classification.Abbreviation, classification.Description);
      }
      else
      {
        // No node or no model: all three texts are cleared.
        string empty = string.Empty;
        setInfoPanel(empty, empty, string.Empty);
      }
      // In a read-only dialog a selection alone counts as a change for changesDone.
      if (!isEditable && classificationTree != null)
        classificationTree.changesDone = true;
      // Everything below runs at most once, and only for multi-product dialogs opened with
      // differing codes.
      if (!m_forMultipleProducts || !m_selectionDiffers)
        return;
      m_selectionDiffers = false;
      switch (m_classificationType)
      {
        case ClassificationType.NationalClassification:
          infoText = CRevString.localStr(71226, "The dialog is opened for selecting a national classification code for multiple products.");
          break;
        case ClassificationType.SystemClassification:
          infoText = CRevString.localStr(74399, "The dialog is opened for selecting a system classification code for multiple products.");
          break;
        default:
          infoText = string.Empty;
          break;
      }
    }

    protected virtual bool canOkClickedExecute(object dmy) => InUse;

    /// <summary>
    /// Remove is enabled only while in use and while a node is selected.
    /// </summary>
    protected virtual bool canRemoveCommandExecute(object dmy) => InUse && classificationTree.SelectedItem != null;

    protected void okButtonCmdExecute(object obj)
    {
    }

    protected virtual void removeCommand(object dmy)
    {
      // Deselecting the node and clearing the panel is all remove does; the model is untouched.
      if (classificationTree.SelectedItem == null)
        return;
      classificationTree.SelectedItem.IsSelected = false;
      this.setInfoPanel(string.Empty, string.Empty, string.Empty);
    }

    protected virtual bool canEditCommandExecute(object dmy) => false;

    protected virtual bool canAddChildCommandExecute(object dmy) => false;

    protected virtual bool canDuplicateCommandExecute(object dmy) => false;

    protected virtual bool canNewCommandExecute(object dmy) => false;

    protected virtual bool canMapCategoryCommandExecute(object dmy) => false;

    protected virtual bool canAddPropsCommandExecute(object dmy) => false;

    protected virtual void editCommand(object dmy)
    {
    }

    protected virtual void addChildCommand(object dmy)
    {
    }

    protected virtual void duplicateCommand(object dmy)
    {
    }

    protected virtual void addNewCommand(object dmy)
    {
    }

    protected virtual void mapCategoryCommand(object dmy)
    {
    }

    protected virtual void addPropsCommand(object dmy)
    {
    }

    protected virtual bool canTreeCommandExecute() => false;

    /// <summary>
    /// Removes, at each level, the children the rule selects before recursing into the survivors,
    /// so removed subtrees are never visited. A node with no children returns at once.
    /// </summary>
    protected void removeInvalidChildren(Classification item, Predicate<Classification> removalRule)
    {
      Classification childClassification = null;
      if (item.Classifications.Count <= 0)
        return;
      item.Classifications.RemoveAll(removalRule);
      foreach (Classification child in item.Classifications)
      {
        childClassification = child;
        removeInvalidChildren(childClassification, removalRule);
      }
    }

    /// <summary>
    /// Sets item.IsMapped and item.MappedTypeFound for the subtree under item. A node with its own
    /// mapping list decides for itself, otherwise it inherits isMapped from its parent.
    /// typeNodeIsMapped returns whether the node or any descendant at level 4 or deeper is mapped.
    /// </summary>
    protected void setIsMappedData(
      Classification item,
      bool isMapped,
      ref bool typeNodeIsMapped)
    {
      // For any other classification type the node stays mapped, and the passes below never set
      // MappedTypeFound to true.
      bool itemIsMapped = true;
      switch (m_classificationType)
      {
        case ClassificationType.NationalClassification:
          bool firstPartClassMapped;
          // National: with part classes [5, 7], a node listing only {7} is unmapped, because only
          // m_partClasses[0] (5) is checked; an empty list inherits the parent's result.
          if (item.PartClasses.Count > 0)
            firstPartClassMapped = item.PartClasses.Contains(m_partClasses[0]);
          else
            firstPartClassMapped = isMapped;
          itemIsMapped = firstPartClassMapped;
          break;
        case ClassificationType.SystemClassification:
          // System: every part class must appear. Example: part classes [5, 7] with CategoryIds
          // {5, 9} give false, and {5, 7} give true; an empty CategoryIds inherits the parent's
          // result.
          if (item.CategoryIds.Count > 0)
          {
            foreach (int partClass in m_partClasses)
              itemIsMapped &= item.CategoryIds.Contains(partClass);
            break;
          }
          itemIsMapped = isMapped;
          break;
      }
      // The item's own result becomes the default passed to each child.
      isMapped = itemIsMapped;
      item.IsMapped = isMapped;
      typeNodeIsMapped = false;
      // Each child gets its own flag; the item's flag becomes true if any child subtree found a
      // mapped type.
      foreach (Classification classification in item.Classifications)
      {
        bool childTypeNodeIsMapped = false;
        this.setIsMappedData(classification, isMapped, ref childTypeNodeIsMapped);
        typeNodeIsMapped = typeNodeIsMapped || childTypeNodeIsMapped;
      }
      switch (m_classificationType)
      {
        case ClassificationType.NationalClassification:
          // Example: a mapped level-4 node with no mapped descendants still reports true, while a
          // mapped level-2 node whose subtree holds no mapped level-4 node reports false.
          if (!typeNodeIsMapped && item.IsMapped && item.Level >= 4)
          {
            typeNodeIsMapped = true;
            break;
          }
          break;
        case ClassificationType.SystemClassification:
          if (!typeNodeIsMapped && item.IsMapped && item.Level >= 4)
          {
            typeNodeIsMapped = true;
            break;
          }
          break;
      }
      item.MappedTypeFound = typeNodeIsMapped;
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Runs the mapping pass over each top-level branch, then prunes with
    /// Classification.MappedTypeNotFound. Nothing happens when there are no part classes or no
    /// root. The same root object is returned after being changed in place.
    /// </summary>
    protected ClassificationRoot ignoreInvalidBranches(ClassificationRoot classification)
    {
      Classification rootClassification = (Classification) null;
      string text = (string) null;
      if (classification != null)
      {
        rootClassification = classification.RootClassification;
        Predicate<Classification> removalRule = new Predicate<Classification>(Classification.MappedTypeNotFound);
        if (m_partClasses.Count > 0 && rootClassification != null)
        {
          // The root is marked found before pruning; removeInvalidChildren only removes children,
          // never the node it is given.
          rootClassification.MappedTypeFound = true;
          foreach (Classification topLevelBranch in rootClassification.Classifications)
          {
            bool typeNodeIsMapped = false;
            this.setIsMappedData(topLevelBranch, false, ref typeNodeIsMapped);
          }
          this.removeInvalidChildren(rootClassification, removalRule);
          // If pruning emptied the root, the info strip shows a hint to set a mapping; for other
          // types the text is empty but the strip is still shown.
          if (rootClassification.Classifications.Count < 1)
          {
            text = string.Empty;
            switch (m_classificationType)
            {
              case ClassificationType.NationalClassification:
                text = CRevString.localStr(71230, "There are no appropriate national classification codes for this product group. Set a mapping from a classification code to this product group from the classification definitions.");
                break;
              case ClassificationType.SystemClassification:
                text = CRevString.localStr(74378, "There are no appropriate system classification codes for this product group. Set a mapping from a classification code to this product group from the classification definitions.");
                break;
            }
            infoText = text;
            showInfoText = true;
          }
        }
      }
      return classification;
    }

    /// <summary>
    /// Fills the three text rows and the Info4 rows; the Info4 part is shown only when the dialog
    /// is not editable.
    /// </summary>
    protected void setInfoPanel(string info1, string info2, string info3, Dictionary<string, string> info4)
    {
      classificationInfoPanel.Info1.Text = info1;
      classificationInfoPanel.Info2.Text = info2;
      classificationInfoPanel.Info3.Text = info3;
      classificationInfoPanel.Info4.MultipleTexts = info4;
      classificationInfoPanel.InfoFourVisibility = !isEditable;
      GC.KeepAlive((object) this);
    }

    protected void setInfoPanel(string info1, string info2, string info3)
    {
      classificationInfoPanel.Info1.Text = info1;
      classificationInfoPanel.Info2.Text = info2;
      classificationInfoPanel.Info3.Text = info3;
      // Info4 may be absent; when present its rows are cleared, so rows from an earlier detailed
      // selection do not stay visible.
      if (classificationInfoPanel.Info4 != null)
      {
        classificationInfoPanel.Info4.MultipleTexts = new Dictionary<string, string>();
        classificationInfoPanel.InfoFourVisibility = !isEditable;
      }
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Runs once per process, before the type is first used.
    /// </summary>
    static CRevClassificationBasicVM() => m_VmId = Guid.NewGuid().ToString();
  }
}
