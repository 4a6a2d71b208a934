/*
 * Holds the product tree's top-level item view models and acts on all of them. Its two commands
 * walk every top-level item to expand either the items whose product has BIM data or the products
 * that lack it. A model item can be looked up by object reference through the whole tree. Items
 * call requestProductProperties from their properties command, which raises
 * productPropertiesRequested for the view to handle.
 */
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Welvidor.BelviLix.ViewModels
{
  [System.Reflection.DefaultMember("Item")]
  public class CRevProjectProductBaseTreeVM : TreeVM
  {
    public event EventHandler productPropertiesRequested;

    // --------------------------------------------
    public List<CRevProjectProductBaseTreeItemVM> products
    {
      get
      {
        // A new list is built on every read, and items of other types are skipped by the 'as'
        // test.
        var productList = new List<CRevProjectProductBaseTreeItemVM>();
        CRevProjectProductBaseTreeItemVM treeItem = null;

        foreach (var item in this.Items)
        {
          treeItem = item as CRevProjectProductBaseTreeItemVM;
          if (treeItem != null)
          {
            productList.Add(treeItem);
          }
        }

        return productList;
      }
    }

    // --------------------------------------------
    public RelayCommand expandMappedCmd { get; set; }

    // --------------------------------------------
    public RelayCommand expandNonMappedCmd { get; set; }

    public CRevProjectProductBaseTreeVM() : base()
    {
      expandMappedCmd = new RelayCommand(executeExpandAssigned);
      expandNonMappedCmd = new RelayCommand(executeExpandNonAssigned);
    }

    // --------------------------------------------
    public CRevProjectProductBaseTreeItemVM findItemByModelItem(CRevProjectItem modelItem)
    {
      CRevProjectProductBaseTreeItemVM itemVm = null;

      foreach (var child in this.Items)
      {
        // Assumes every top-level item is a CRevProjectProductBaseTreeItemVM; any other type
        // throws InvalidCastException here.
        itemVm = (CRevProjectProductBaseTreeItemVM)child;
        // Matches by object reference, not by name, and returns the first hit in depth-first
        // order.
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

    // --------------------------------------------
    public void requestProductProperties()
    {
      // With no subscribers, the null-conditional call does nothing.
      this.productPropertiesRequested?.Invoke(this, new EventArgs());
    }

    // --------------------------------------------
    protected void executeExpandAssigned(object dmy)
    {
      foreach (var product in products)
      {
        // Each subtree walk completes draft items before testing them, so lazily created products
        // are included.
        product.expandAllAssignedItems();
      }
    }

    // --------------------------------------------
    protected void executeExpandNonAssigned(object dmy)
    {
      foreach (var product in products)
      {
        product.expandAllUnAssignedItems();
      }
    }
  }
}
