using System;
using System.Collections.Generic;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
  #region IFC type managing
  [System.Reflection.DefaultMember("Item")]
  public class CRevSetIfcTypeManageVM : CRevPrjectProductManageBaseVM
  {
    #region Private fields
    private RelayCommand m_setIfcTypeCmd;

    static CRevSetIfcTypeManageVM m_instance;
    #endregion Private fields
    #region Data Bindings

    public virtual CRevInformationPanelVM ifcTypeInfoPanel
    {
      get { return PropertyValue<CRevInformationPanelVM>(); }
      set { SetPropertyValue<CRevInformationPanelVM>(value); }
    }

    public virtual CRevIfcTypeTreeVM ifcTypeTree
    {
      get { return PropertyValue<CRevIfcTypeTreeVM>(); }
      set { SetPropertyValue<CRevIfcTypeTreeVM>(value); }
    }
    public string ifcTypeFilterString
    {
      get { return PropertyValue<string>(); }
      set
      {
        SetPropertyValue<string>(value);
        // The placeholder search text is stored but not applied as a filter, so the tree is not
        // narrowed to match the hint text.
        if (value != m_defaultSrchTxt)
          ifcTypeTree.ApplyFilter(value);
      }
    }

    public RelayCommand setIfcTypeCmd
    {
      get { return m_setIfcTypeCmd; }
      set { m_setIfcTypeCmd = value; }
    }

    #endregion Data bindings

    /// <summary>
    /// Clears the single stored instance before disposing, so a later request builds a fresh view
    /// model.
    /// </summary>
    public void finish()
    {
      // Set the unique instance to null
      m_instance = null;
      if (this is IDisposable)
        ((IDisposable)this).Dispose();
    }

    public override void setProductInfo(CRevProjectItem product)
    {
      // Empty previous info
      productInfoPanel.MainTopic = "";
      productInfoPanel.Info1.Text = "";
      productInfoPanel.Info2.Text = "";
      productInfoPanel.Info3.Text = "";
      if ((product != null) && product.isProduct)
      {
        productInfoPanel.MainTopic = product.name;
        // Assumes the product's data returns non-null values for both keys; a null would throw on
        // ToString.
        productInfoPanel.Info1.Text = product.bimData.get_Item("ifcExportAs").ToString();
        productInfoPanel.Info2.Text = product.bimData.get_Item("ifcType").ToString();
      }
    }

    /// <summary>The project tree of the products, checked against the IFC type tree.</summary>
    public override void createProjectTree(List<CRevProjectItem> products)
    {
      CRevIfcTypeProjectTreeVM tree = new CRevIfcTypeProjectTreeVM();
      tree.createProjectTree(products);
      tree.database = (ifcTypeTree != null) ? ifcTypeTree.model : null;
      projectTree = tree;
    }

    /// <summary>
    /// Conflicts are checked after the base load, once the project tree exists.
    /// </summary>
    public override void OnWindowLoaded()
    {
      base.OnWindowLoaded();
      (projectTree as CRevIfcTypeProjectTreeVM).checkConflicts();
    }
    #region Event handlers

    protected void onIfcTypeSelected(object sender, TreeItemVMEventArgs args)
    {
      CRevIfcTypeTreeItemVM item = null;

      item = args.Item as CRevIfcTypeTreeItemVM;
      if (item != null)
      {
        ifcTypeInfoPanel.Info1.Text = item.modelItem.ifcExportAs;
        ifcTypeInfoPanel.Info2.Text = item.modelItem.ifcType;
      }
    }
    /// <summary>
    /// Enabled only when both trees have a selection and at least one selected project item is a
    /// product, not a grouping node.
    /// </summary>
    protected bool canSetIfcTypeCmdExecute(object dmy)
    {
      if ((projectTree.SelectedItem == null) || (ifcTypeTree.SelectedItem == null))
        return false;

      foreach (CRevIfcTypeProjectTreeItemVM item in (projectTree as CRevIfcTypeProjectTreeVM).selection)
      {
        if ((item != null) && (item.modelItem.isProduct))
          return true;
      }
      return false;
    }
    #endregion Event handlers


  } // CRevSetIfcTypeManageVM
  #endregion IFC type managing
  #region IFC type tree
  [System.Reflection.DefaultMember("Item")]
  public partial class CRevIfcTypeProjectTreeVM : CRevProjectProductBaseTreeVM
  {
    #region Private fields
    private RelayCommand m_expandAllErrorsCmd;
    private RelayCommand m_resolveErrorsCmd;
    private RelayCommand m_removeMappingsCmd;

    private readonly List<CRevIfcTypeProjectTreeItemVM>
      m_selection;
    private int m_removeConfirmResult;
    private int m_updateConfirmResult;
    #endregion Private fields

    // Overriding propery to tell context menu id
    public override int ContextMenuId { get { return 1; } }

    /// <summary>
    /// The selection holds the tree item just selected; selecting a non-tree item or null leaves
    /// it empty.
    /// </summary>
    public override TreeItemVM SelectedItem
    {
      set
      {
        CRevIfcTypeProjectTreeItemVM treeitem = null;

        base.SelectedItem = value;
        treeitem = value as CRevIfcTypeProjectTreeItemVM;
        m_selection.Clear();
        if (treeitem != null)
        {
          m_selection.Add(treeitem);
        }

      } // set
    } // SelectedItem

    #region Data Bindings
    public IList<CRevIfcTypeProjectTreeItemVM> selection { get { return m_selection; } }
    public virtual CRevYesNoAllDlgVM yesNoConfirmDlg
    {
      get { return PropertyValue<CRevYesNoAllDlgVM>(); }
      set { SetPropertyValue<CRevYesNoAllDlgVM>(value); }
    }
    #region Commands
    public RelayCommand expandErrorsCmd
    {
      get { return m_expandAllErrorsCmd; }
      set { m_expandAllErrorsCmd = value; }
    }
    public RelayCommand resolveErrors
    {
      get { return m_resolveErrorsCmd; }
      set { m_resolveErrorsCmd = value; }
    }
    public RelayCommand removeMappings
    {
      get { return m_removeMappingsCmd; }
      set { m_removeMappingsCmd = value; }
    }
    #endregion Commands
    #endregion Data bindings

    /// <summary>
    /// The IFC type tree the product mappings are checked against (set by the window that loads
    /// it); a mapping is updated from it.
    /// </summary>
    public CRevIfcType database { get; set; }

    public CRevIfcTypeProjectTreeVM()
    {
      m_selection = new List<CRevIfcTypeProjectTreeItemVM>();
      yesNoConfirmDlg = new CRevYesNoAllDlgVM();
      expandErrorsCmd = new RelayCommand(executeExpandErrors);
      resolveErrors = new RelayCommand(executeResolveErrors);
      removeMappings = new RelayCommand(executeRemoveMappings);
    }

    /// <summary>
    /// Runs the conflict check of every product in the tree and shows the result; the user is
    /// asked once per check for each kind of change.
    /// </summary>
    public void checkConflicts()
    {
      m_removeConfirmResult = 0;
      m_updateConfirmResult = 0;
      foreach (CRevProjectProductBaseTreeItemVM product in products)
      {
        CRevIfcTypeProjectTreeItemVM item = product as CRevIfcTypeProjectTreeItemVM;
        if (item != null)
          item.checkConflict();
      }
      RefreshAll();
    }

    /// <summary>
    /// Clears the item's IFC mapping (an empty IFC type); with ask, only when the user agrees.
    /// </summary>
    public void removeItemMapping(CRevIfcTypeProjectTreeItemVM item, bool ask)
    {
      if (ask && !confirmed(ref m_removeConfirmResult))
        return;
      item.setAssignment((CRevIfcTypeTreeItemVM)null);
    }

    /// <summary>
    /// Gives the item the database's entry of its IFC type; with ask, only when the user agrees.
    /// Nothing when the database has no such entry.
    /// </summary>
    public void updateItemMapping(CRevIfcTypeProjectTreeItemVM item, bool ask)
    {
      CRevIfcType current = item.modelItem.bimData as CRevIfcType;
      CRevIfcType db = (database != null && current != null) ? database.find(current) : null;
      if (db == null)
        return;
      if (ask && !confirmed(ref m_updateConfirmResult))
        return;
      item.setAssignment(new CRevIfcType(db.ifcExportAs, db.ifcType));
    }

    /// <summary>
    /// The first call asks (1 yes, -1 no) and later calls take that answer.
    /// </summary>
    private bool confirmed(ref int answer)
    {
      if (answer == 0)
      {
        yesNoConfirmDlg.IsOpen = true;
        answer = (yesNoConfirmDlg.DialogResult == 1) ? 1 : -1;
      }
      return answer == 1;
    }

    //Methods	
    public void createProjectTree(List<CRevProjectItem> products)
    {
      List<TreeItemVM> treeItemsL = null;

      treeItemsL = new List<TreeItemVM>();
      foreach (CRevProjectItem pt in products)
      {
        treeItemsL.Add(new CRevIfcTypeProjectTreeItemVM(this, null, pt.name, pt));
      }
      SetPropertyValue<List<TreeItemVM>>("Items", treeItemsL);
    }

    protected void executeResolveErrors(object dmy)
    {
      checkConflicts();
    }
    protected void executeExpandErrors(object dmy)
    {
      // Assumes every root product is a CRevIfcTypeProjectTreeItemVM; any other kind makes the
      // cast null and throws.
      foreach (CRevProjectProductBaseTreeItemVM pt in products)
      {
        (pt as CRevIfcTypeProjectTreeItemVM).expandAllErroredItems();
      }
    }
    protected void executeRemoveMappings(object dmy)
    {
      // Executing removeMapping must not change m_selection, or this loop throws.
      foreach (CRevIfcTypeProjectTreeItemVM item in m_selection)
      {
        item.removeMapping.Execute(null);
      }
    }
  } // CRevIfcTypeProjectTreeVM
  #endregion IFC type tree
}
