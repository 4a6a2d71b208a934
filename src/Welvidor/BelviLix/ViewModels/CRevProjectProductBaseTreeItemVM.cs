using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Drawing;
using Qdraw;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Base of product tree items. Subclasses supply their children through createSubNodes, which the
  /// constructor calls.
  /// </summary>
  [System.Reflection.DefaultMember("Item")]
  public abstract partial class CRevProjectProductBaseTreeItemVM : TreeItemVM
  {
    // ------------------------------------------------
    public event EventHandler<TreeItemVMEventArgs> assignmentChanged;

    // the preview image
    public virtual Image previewImg
    {
      get { return PropertyValue<Image>("previewImg"); }
      set { SetPropertyValue<Image>("previewImg", value); }
    }

    // Returns true if this item contains errors.
    public virtual bool containsError
    {
      get { return false; }
    }

    // Returns true if this item contains valid model item that is Magi product
    // has Magi data that is referencable to Magi catalog
    public virtual bool isValidForPrProperties
    {
      get
      {
        // All three must hold: a model item that is a product and also an Mc item.
        if (m_modelItem != null && m_modelItem.isProduct && m_modelItem.isMcItem)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
    }

    // ------------------------------------------------
    public CRevProjectProductBaseTreeVM ownerProductTree
    {
      get
      {
        // Null when there is no owner tree or the owner is not a product tree;
        // prPropertiesCmdExecute would then throw.
        return OwnerTree == null ? null : OwnerTree as CRevProjectProductBaseTreeVM;
      }
    }

    // --------------------------------------------
    // Command to handle viewing of properties
    public RelayCommand prPropertiesCmd { get; set; }

    // The draft of the item was created using a rule.
    // The rule creates only the necessary categories as draft but
    // lazy initializes the products until the draft is expanded.
    public bool isDraft { get; set; }

    // -------------------------------------------
    /// <summary>
    /// Gets the model item.
    /// </summary>
    /// <value>The model item.</value>
    public CRevProjectItem modelItem
    {
      get { return m_modelItem; }
      // Kept in step with Model so that the base view model sees the same object.
      set
      {
        m_modelItem = value;
        this.Model = value;
      }
    }
    private CRevProjectItem m_modelItem;

    // --------------------------------------------
    public CRevProjectProductBaseTreeItemVM(TreeVM owner, TreeItemVM parent, string text1, CRevProjectItem item)
                                       : base(owner, parent, text1)
    {
      isDraft = false;
      modelItem = item;

      // Items whose model item does not allow changes, or that have no model item, start inactive,
      // and then canPrPropertiesCmdExecute returns false.
      IsActive = modelItem != null && modelItem.modifyAllowed;

      // prPropertiesCmd stays null for items that are not products.
      if (modelItem != null && modelItem.isProduct)
      {
        prPropertiesCmd = new RelayCommand(prPropertiesCmdExecute, canPrPropertiesCmdExecute);
      }
      // createSubNodes is virtual and runs inside the base-class constructor, before any fields
      // set in a subclass constructor.
      List<TreeItemVM> nodeNList = createSubNodes();

      if (nodeNList != null)
      {
        this.Nodes.AddRange(nodeNList);
      }
    }

    // ------------------------------------------------
    protected abstract List<TreeItemVM> createSubNodes();

    // --------------------------------------------
    public CRevProjectProductBaseTreeItemVM findSubItemByModelItem(CRevProjectItem modelItem)
    {
      CRevProjectProductBaseTreeItemVM itemVm = null;

      foreach (var child in this.Nodes)
      {
        // Like the tree search, this cast throws if a child is not a product item.
        itemVm = (CRevProjectProductBaseTreeItemVM)child;
        if (Object.ReferenceEquals(modelItem, itemVm.modelItem))
        {
          return itemVm;
        }
        else if (itemVm.Nodes != null && itemVm.Nodes.Count > 0)
        {
          var invalidItem = itemVm.findSubItemByModelItem(modelItem);
          if (invalidItem != null)
          {
            return invalidItem;
          }
        }
      }

      return null;
    }

    // -------------------------------------------------------
    public static bool hasAssignment(CRevProjectProductBaseTreeItemVM item)
    {
      // False for a null item, a null model item or a non-product; otherwise the result is whether
      // bimData is present.
      if (item != null)
      {
        if (item.modelItem != null)
        {
          if (item.modelItem.isProduct)
          {
            return item.modelItem.hasBimData;
          }
        }
      }
      return false;
    }

    // -------------------------------------------------------
    public static bool hasNotAssignment(CRevProjectProductBaseTreeItemVM item)
    {
      // Mirrors hasAssignment: only a product without BIM data counts. A null item or null model
      // item counts as neither.
      if (item == null || item.modelItem == null)
      {
        return false;
      }
      else
      {
        return item.modelItem.isProduct && !item.modelItem.hasBimData;
      }
    }

    // -------------------------------------------------------
    public static bool hasError(CRevProjectProductBaseTreeItemVM item)
    {
      if (item != null)
      {
        if (item.modelItem != null)
        {
          // Items without a model item never report errors, even if containsError is overridden.
          return item.containsError;
        }
      }
      return false;
    }

    // --------------------------------------------------
    /// <summary>
    /// Creates new subnodes for this tree item.
    /// 
    /// </summary>
    public void refreshSubNodes()
    {
      List<TreeItemVM> newNodes = null;

      // A null Nodes list is set through SetNodes. A null result from createSubNodes leaves it
      // null here, and leaves the cleared list empty in the else branch.
      if (this.Nodes == null)
      {
        // Create sub nodes
        newNodes = createSubNodes();
        if (newNodes != null)
        {
          this.SetNodes(newNodes);
        }
      }
      else
      {
        // Clear existing nodes and add the new ones.
        this.Nodes.Clear();
        newNodes = createSubNodes();
        if (newNodes != null)
        {
          this.Nodes.AddRange(newNodes);
        }
      }
    }

    // --------------------------------------------------
    /// <summary>
    /// Starting from root item expands all the items which passes given predicate
    /// 
    /// </summary>
    public void expandAllByCriteria(Predicate<CRevProjectProductBaseTreeItemVM> predicate)
    {
      CRevProjectProductBaseTreeItemVM item;
      // An explicit stack instead of recursion, so deep trees cannot overflow the call stack.
      // Siblings are visited in reverse order.
      var items = new Stack<TreeItemVM>();
      items.Push(this);
      while (items.Count > 0)
      {
        // The cast yields null for a child that is not a product item, and reading isDraft on null
        // then throws.
        item = items.Pop() as CRevProjectProductBaseTreeItemVM;

        // The draft must be completed before Nodes is read, or its lazily created products would
        // not be visited.
        if (item.isDraft)
        {
          item.completeDraft();
        }

        if (predicate(item))
        {
          item.ExpandBranch();
        }

        if (item.Nodes == null)
        {
          continue;
        }

        foreach (var child in item.Nodes)
        {
          items.Push(child);
        }
      }
    }

    // ------------------------------------------------
    public void expandAllAssignedItems()
    {
      expandAllByCriteria(hasAssignment);
    }

    // ------------------------------------------------
    public void expandAllUnAssignedItems()
    {
      expandAllByCriteria(hasNotAssignment);
    }

    // ------------------------------------------------
    /// <summary>
    /// ProductProperties
    /// </summary>
    // ------------------------------------------------
    public void prPropertiesCmdExecute(object dmy)
    {
      // Call parent
      ownerProductTree.requestProductProperties();
    }

    // ------------------------------------------------
    public bool canPrPropertiesCmdExecute(object dmy)
    {
      // Disabled while the item is inactive or not in use, whatever its product data.
      if (!IsActive || !InUse)
      {
        return false;
      }
      return isValidForPrProperties;
    }
    // --------------------------------------------------
    /// <summary>
    /// Completes the draft presentation of TreeItemsVM.
    /// 
    /// </summary>
    protected virtual void completeDraft()
    {
    }
  }
}
