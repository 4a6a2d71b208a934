using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.IO;
using System.Windows;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;
using System.Runtime.CompilerServices;
using CQpd;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Magi project item.
  /// 
  /// Item does not own the object bimData.
  /// </summary>
  public abstract class CRevProjectItem : System.IComparable, IRevBimItem, IDisposable
  {
    // ---------------------------
    protected string m_name;
    /// <summary>
    /// Created in the constructor, so it is never null unless a subclass sets it to null.
    /// </summary>
    protected List<CRevProjectItem> m_children;

    public virtual bool isValid { get { return true; } } 
    public virtual IRevBimData bimData { get; set; }

    /// <summary>True when the item has BIM data attached.</summary>
    public bool hasBimData { get { return bimData != null; } }

    public CRevProjectItem(string name, IList<CRevProjectItem> children)
    {
      if (String.IsNullOrEmpty(name))
      {
        // The exception message holds only the parameter name.
        throw new System.ArgumentException("name");
      }
      m_name = name;
      m_children = new List<CRevProjectItem>();

      if (children != null)
      {
        foreach (var item in children)
        {
          if (item == null)
          {
            throw new System.ArgumentException("Null element in children collection.");
          }

          // Constructor children are not given this item as parent, unlike children added with
          // addChild.
          m_children.Add(item);
        }
      }
    }

    /// <summary>
    /// Disposing an item disposes its whole subtree.
    /// </summary>
    private void cleanup()
    {
      clearChildren(true);
    }

    // -------------------------------------
    // Item may or may not know the classification.
    // Disembedded item may contain all loaded families and item
    // may not have the classification information for the each family.
    public abstract long classification { get; }
    public virtual string name { get { return m_name; } }

    // -------------------------------------
    public IList<CRevProjectItem> children {get { return m_children; } }
    public abstract bool setBimData(IRevBimData data);

    // -------------------------------------
    // Item may be passive and other items may not require this item.
    public virtual bool isActive {get{ return true;}}
    public virtual bool isMcItem { get { return false; } }
    // Item is an element having product data.
    public virtual bool isProduct { get { return false; } }

    // Item may not allow changing the BIM-product data.
    // FALSE means that model data cannot be changed.
    public virtual bool modifyAllowed { get { return true; } }

    public CRevProjectItem parent { get; set; }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="deleteChildren"> If true children are deleted and their children as well</param>
    public void clearChildren(Boolean deleteChildren)
    {
      if (m_children != null)
      {
        foreach (var child in m_children)
        {
          // The parent reference is cleared even when the children are not disposed, so detached
          // children no longer point back.
          child.parent = null; //detach from parent.
          if (deleteChildren)
          {
            // Child is used unguarded just above, so the null check here never matters.
            child?.Dispose();
          }
        }
        m_children.Clear();
      }
    }

    public void addChild(CRevProjectItem child)
    {
      if (child == null)
      {
        throw new ArgumentNullException("child");
      }

      if (m_children == null)
      {
        m_children = new List<CRevProjectItem>();
      }
      // Adding the same child twice lists it twice; any earlier parent's list still holds it.
      child.parent = this;
      m_children.Add(child);
    }

    public void addChildren(IEnumerable<CRevProjectItem> children)
    {
      // Throws if the sequence holds null. The children added before the null stay added.
      foreach (var child in children)
      {
        addChild(child);
      }
    }

    #region IComparable Members

    public virtual int CompareTo(object obj)
    {
      CRevProjectItem item = obj as CRevProjectItem;
      if (item == null)
      {
        // A non-item compares as equal rather than throwing.
        return 0;
      }

      // A culture-aware name comparison.
      return this.name.CompareTo(item.name);
    }
    #endregion

    /// <summary>
    /// Sorts the item tree.
    /// Sorts the children of this item and all their children.
    /// </summary>
    public virtual void sortTree()
    {
      // Children are sorted first, then this level, so each sort runs on a list whose subtrees are
      // already ordered.
      foreach (var child in m_children)
      {
        child.sortTree();
      }

      m_children.Sort();
    }

    public virtual List<IRevBimItem> validate(object param)
    {
      List<IRevBimItem> invalidItems = null;
      return invalidItems;
    }

    /// <summary>
    /// Finds the finds the products starting from this item.
    /// 
    /// The search progresses down the tree and returns new found product items.
    /// </summary>
    /// <param name="products"></param>
    /// <returns>The number of found product items.</returns>
    public int getProducts(List<CRevProjectItem> products)
    {
      // The search stops at products, so products nested under a product are not collected.
      if (this.isProduct)
      {
        products.Add(this);
        return 1;
      }
      else
      {
        int productsFound = 0;
        foreach (CRevProjectItem child in children)
        {
          productsFound += child.getProducts(products);
        }

        return productsFound;
      }
    }

    /// <summary>
    /// Finds products having the name 'name'.
    /// 
    /// The search progresses down the tree and returns new found product items.
    /// </summary>
    /// <param name="products"></param>
    /// <param name="name"></param>
    public int getProductsByname(List<CRevProjectItem> products, String name)
    {
      // A product with a different name is still searched below. The name comparison is exact and
      // case-sensitive.
      if (this.isProduct && m_name.Equals(name))
      {
        products.Add(this);
        return 1;
      }
      else
      {
        int productsFound = 0;
        foreach (CRevProjectItem child in children)
        {
          productsFound += child.getProductsByname(products, name);
        }

        return productsFound;
      }
    }

    /// <summary>
    /// Finds matching product root items from the tree.
    /// 
    /// The search progresses down the tree and returns new found root items.
    /// </summary>
    /// <param name="groups"></param>
    /// <returns>The number of found product roots.</returns>
    public int getProductGroups(List<CRevProjectItem> groups)
    {
      // Only the first child is checked: an item counts as a group when its first child is a
      // product, and its subtree is not searched further.
      if ( (children.Count > 0) && (children[0].isProduct) )
      {
        groups.Add(this);
        return 1;
      }
      else
      {
        int productsFound = 0;
        foreach (CRevProjectItem child in children)
        {
          productsFound += child.getProductGroups(groups);
        }

        return productsFound;
      }
    }

    #region IDisposable Members
    /// <summary>
    /// No finalizer is declared, so the cleanup runs only from Dispose.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        cleanup();
      }
    }

    /// <summary>
		/// The client may use the Dispose() public void to force free up of the resources really soon.
		/// </summary>
		public void Dispose()
    {
      // Perform the cleanup with disposing = true argument.
      // The cleanup is done when Dispose deterministically called by the code.
      Dispose(true);
      // When the Dispose method is called and the cleanup is performed, the
      // object can be removed from the finalization queue by calling GC.SuppressFinalize.
      GC.SuppressFinalize(this);
    }
    #endregion

  }

  // --------------------------------------------------
  // -> Category item between the category filter and product item.
  //
  // May contain child categories or products.
  public class CRevProjectCategoryItem : CRevProjectItem
  {
    /// <summary>
    /// Zero means there is no classification; it skips the class-name lookup and leaves the item
    /// named Other.
    /// </summary>
    protected long m_id;
    protected bool m_isMc;

    // ----------------------------------
    // Ruleless category, name given.
    public CRevProjectCategoryItem(long id, String name)
        : base(name, null)
    {
      m_id = id;
      m_isMc = false;
    }

    // ----------------------------------
    // Ruleless category, name from id.
    public CRevProjectCategoryItem(long id)
        : base("Dummy name", null)
    {
      m_id = id;
      m_name = CRevString.localStr(32006, "Other");

      string categoryName = null;
      if (m_id != 0)
      {
        categoryName = CRevUtil.getPartClassName((Int32)m_id);
      }

      if (!String.IsNullOrEmpty(categoryName))
      {
        m_name = categoryName;
        // Only categories whose id resolves to a class name count as Mc items.
        m_isMc = true;
        return;
      }
      m_isMc = false;
    }

    public override long classification { get { return m_id; } }
    /// <summary>
    /// A category with no children, or with only inactive ones, is inactive.
    /// </summary>
    public override bool isActive { get { return children != null && children.Count > 0 && children.Any(child => child.isActive); } }
    public override bool isMcItem { get { return m_isMc; } }
    public override bool setBimData(IRevBimData data) { return false; }
  }

  // --------------------------------------------------
  /// <summary>
  /// 
  /// Represents product. 
  /// Implements IRevBimData interface to transfer data from this item to element.
  /// </summary>
  public partial class CRevDatasetProductItem : CRevProjectItem
  {
    protected int m_partType;
    protected bool m_isSize;
    protected System.Drawing.Image m_previewImage;

    // --------------------
    // Data
    public CRevDatasetProductItem(string name, int partType, bool isSize)
        : base(name, null)
    {
      m_partType = partType;
      m_isSize = isSize;

      if (!isSize)
      {
        // Size items get no rfaName here; addChild copies the parent's rfaName to them.
        this.rfaName = name;
      }

      // No user code set and initialise with empty.
      this.userCode = String.Empty;
      //If no manufacturer has been set, Ensure that its is initialised with empty.
      this.manufacturer = String.Empty;
    }

    public CRevDatasetProductItem(string name, int partType)
        : base(name, null)
    {
      m_partType = partType;
      m_isSize = false;
      this.rfaName = name;

      // No user code set and initialise with empty.
      this.userCode = String.Empty;
      //If no manufacturer has been set, Ensure that its is initialised with empty.
      this.manufacturer = String.Empty;
    }

    // --------------------  *
    public override bool isMcItem { get { return true; } }

    // --------------------  *
    public override long classification { get { return m_partType; } }

    // --------------------  *
    public BuiltInCategory category
    {
      get
      {
        // Fans are assigned to the duct accessory category
        if (deviceType == "DUCTFAN" || deviceType == "FAN_ONE_SYSTEM")
        {
          return BuiltInCategory.OST_DuctAccessory;
        }
        // The long classification is cast to partClassId.
        var cat = rfaCategoryId.fromPartClass((partClassId)classification);
        return CRevUtil.getBuiltInCategory(cat);
      }
    }

    // --------------------  *
    public override bool isProduct { get { return true; } }

    /// <summary>
    /// Gets / Sets m_isSize.
    /// 
    /// m_isSize
    /// </summary>
    public bool isSizeItem
    {
      get {  return m_isSize; }
      set {  m_isSize = value; }
    }
    public string productFamilyId { get; set; }
    public string productId { get; set; }
    public Qdraw.C3dGeometry q3DGeometry { get; set; }
    public string rfaName { get; set; }
    public string userCode { get; set; }
    public string manufacturer { get; set; }
    public string deviceType { get; set; }

    public void addChild(CRevDatasetProductItem child)
    {
      if (child == null)
      {
        throw new ArgumentNullException("child");
      }

      // Copies the emebedded name to the child.
      child.rfaName = rfaName;
      base.addChild (child);
    }

    // Constructs the image lazily and returns the possibly
    // constructed image on every request.
    //
    // The image is constructed on the first call to this method.
    public System.Drawing.Image previewImage()
    {
      if (q3DGeometry == null)
      {
        return null;
      }

      // Built once. After q3DGeometry changes the cached image stays, and a failed draw is tried
      // again on the next call.
      if (m_previewImage == null)
      {
        q3DGeometry.setDefaultViewDirection();

        MemoryStream stream = null;
        // The preview is drawn at 60 by 60.
        if (q3DGeometry.drawPng(ref stream, 60, 60))
        {
          m_previewImage = System.Drawing.Image.FromStream(stream);
        }
      }
      return m_previewImage;
    }

    public override bool setBimData(IRevBimData pData) { return false; }
  }
}
