using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Base item of Revit family
  /// </summary>
  public partial class CRevProjectFamilyItem : CRevProjectItem
  {
    protected Family m_family;
    protected Image m_previewImage;

    /// <summary>
    /// Get the manufacturer identifier (from QPD)
    /// </summary>
    public override long classification
    {
      // Family items never carry a manufacturer id, so this is always zero.
      get
      {
        long mId = (long)0;

        return mId;
      }
    }

    /// <summary>
    /// Get the family
    /// </summary>
    public Family family
    {
      get
      {
        Family f = m_family;

        return f;
      }
    }

    /// <summary>
    /// Receive bim data from a revit element like structural or architectural component
    /// </summary>
    /// <param name="bimData"></param>
    /// <returns></returns>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public override bool setBimData(IRevBimData bimData)
    {
      // Family items do not take BIM data, so this always reports failure.
      bool lSuccess = false;
      return lSuccess;
    }

    /// <summary>
    /// Get a preview image from the family type
    /// </summary>
    /// <returns>A system drawing image</returns>
    /// <exception cref="System.InvalidOperationException">If the family does not have symbols (types)</exception>
    public Image previewImage()
    {
      ElementType lSymbol = null;

      // The preview is cached after the first successful fetch. If LookupSymbol returns null, the
      // result is null and the lookup is tried again on the next call.
      if (m_previewImage == null)
      {
        // A family without types cannot give a preview, so this throws instead of returning null.
        if (!m_family.HasSymbols())
        {
          throw new System.InvalidOperationException("Family without symbols");
        }

        // find the first type in this family
        lSymbol = m_family.LookupSymbol();

        if (lSymbol != null)
        {
          // Previews are requested at a fixed 60 by 60 pixels, whatever the family.
          Size lPreviewSize = new Size(60, 60);
          // get the image
          m_previewImage = lSymbol.GetPreviewImage(lPreviewSize);
        }
      }

      GC.KeepAlive(this);

      Image lImage = m_previewImage;

      return lImage;
    }
  }

  /// <summary>
  /// Item of a product (match the Revit system ElementType)
  /// </summary>
  public partial class CRevProjectProductItem : CRevProjectItem, IRevDocumentProduct
  {
    protected ElementType m_type;
    protected long m_typeId;
    protected Document m_doc;
    protected int m_partTypeQpd;
    private string m_userCode;
    private string m_manufacturer;

    /// <summary>
    /// Constructor
    /// </summary>
    protected CRevProjectProductItem() : base("Dummy name", null) { }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="type"></param>
    public CRevProjectProductItem(ElementType type) : base("Dummy name", null)
    {
      // If any step after the base constructor fails, the base part is disposed before the
      // exception leaves the constructor.
      bool lSuccess = false;

      try
      {
        // The check happens inside try, so a null type also triggers the dispose in finally.
        if (type == null)
        {
          throw new System.ArgumentNullException("type");
        }

        m_name = type.Name;
        m_type = type;
        m_doc = type.Document;
        // The id is kept as a plain value so the type can be found again after the element
        // reference goes stale.
        m_typeId = ElemId.GetValue(type.Id);
        m_partTypeQpd = 0;
        // Both strings start empty rather than null.
        userCode = string.Empty;
        manufacturer = string.Empty;

        lSuccess = true;
      }
      finally
      {
        if (!lSuccess)
        {
          base.Dispose(true);
        }
      }
    }

    /// <summary>
    /// Check if this item is valid
    /// </summary>
    public override bool isValid
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        bool bRtn;
        // Validity depends on the type getter, so a stale reference that can be found again still
        // counts as valid.
        if (type == null)
        {
          bRtn = false;
        }
        else
        {
          bRtn = true;
        }

        return bRtn;
      }
    }

    /// <summary>
    /// Get the QPD BelviLix manufacturer identifier of this product
    /// </summary>
    public override long classification
    {
      get
      {
        long kId;

        // A nonzero manufacturer part type takes priority. Only when it is zero does the Revit
        // category of the type become the classification.
        long lPartType = partTypeQpd;

        if (lPartType != (long)0)
        {
          kId = lPartType;
        }
        else
        {
          long lCategory = ElementBase.CategoryOf64(type);

          GC.KeepAlive(this);

          kId = lCategory;
        }

        return kId;
      }
    }

    /// <summary>
    /// Indicate that this is a BelviLix project item
    /// </summary>
    public override bool isMcItem
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        int bIsMc;
        // This follows partTypeQpd, so the first call may read parameters from the type.
        if (partTypeQpd != 0)
        {
          bIsMc = 1;
        }
        else
        {
          bIsMc = 0;
        }

        bool lSuccess = bIsMc != 0;

        return lSuccess;
      }
    }

    /// <summary>
    /// Check if this product can be modified
    /// </summary>
    public override bool modifyAllowed
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        ElementBase lBase = null;

        // The permission comes from the current m_type field, not from the type getter, so a stale
        // reference is not looked up again here.
        lBase = new ElementBase(m_type);

        bool lPermitted;

        bool lCanEdit = lBase.PermissionToEdit;

        GC.KeepAlive(this);

        lPermitted = lCanEdit;

        return lPermitted;
      }
    }

    /// <summary>
    /// Indicate if the product has children items (instances)
    /// </summary>
    public virtual bool instanceBased
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        // Plain product items have no instance children. The instance item overrides this to true.
        bool lInstBased = false;

        return lInstBased;
      }
    }

    /// <summary>
    /// Get the type of the items
    /// </summary>
    public virtual ElementType type
    {
      get
      {
        ElementType lType;

        bool lYes;
        if (m_type != null)
        {
          lYes = true;
        }
        else
        {
          lYes = false;
        }

        // A Revit element reference goes stale once its element is changed or reloaded. When that
        // happens the type is looked up again in the stored document by the stored id. The result
        // is null when the id no longer names an ElementType.
        if (lYes && !m_type.IsValidObject)
        {
          // Without a document nothing can be looked up again, so a stale type is reported as
          // missing.
          if (m_doc == null)
          {
            return null;
          }

          Element lElem = m_doc.GetElement(ElemId.Create(m_typeId));

          m_type = lElem as ElementType;
        }

        lType = m_type;

        return lType;
      }
    }

    /// <summary>
    /// Get the QPD family
    /// </summary>
    public virtual Family family
    {
      get
      {
        // No family is exposed for a product item at this level.
        Family qFam = null;

        return qFam;
      }
    }

    /// <summary>
    /// Item is a product
    /// </summary>
    public override bool isProduct
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        bool bProduct = true;

        return bProduct;
      }
    }

    /// <summary>
    /// The type of this product
    /// </summary>
    public virtual int partTypeQpd
    {
      get
      {
        CElementParameters lParameters = default(CElementParameters);
        int lPartType;

        // Zero serves both as "not read yet" and as "parameter missing or zero". So a product with
        // no manufacturer type reads the parameters again on every call.
        if (m_partTypeQpd == 0)
        {
          int lMc = 0;

          lParameters = new CElementParameters(type);

          bool lDone = false;
          try
          {
            // The value is read into lMc, which starts at 0. If the parameter cannot be read, zero
            // is cached and the product is treated as non-BelviLix.
            lParameters.tryGetValue<int>(RevitCommonUtils.CParamId.rrisid_QpdManufacturerType, ref lMc);
            lDone = true;
          }
          finally
          {
            if (!lDone)
            {
              ((IDisposable)lParameters).Dispose();
            }
          }
          ((IDisposable)lParameters).Dispose();

          m_partTypeQpd = lMc;
        }

        lPartType = m_partTypeQpd;

        return lPartType;
      }
    }

    public string userCode
    {
      get
      {
        string rsUserCode = this.m_userCode;
        return rsUserCode;
      }
      set
      {
        this.m_userCode = value;
      }
    }

    public string manufacturer
    {
      get
      {
        string text = this.m_manufacturer;
        return text;
      }
      set
      {
        this.m_manufacturer = value;
      }
    }
  }

  /// <summary>
  /// Project item of Revit instance
  /// </summary>
  public class CRevProjectProductInstanceItem : CRevProjectProductItem
  {
    private readonly List<CRevDetailedElement> m_instances;

    /// <summary>
    /// Constructor of an instance item
    /// </summary>
    /// <param name="type">The type of the item</param>
    /// <param name="instance">An instance</param>
    /// <param name="name">Instance name (in the item browser)</param>
    public CRevProjectProductInstanceItem(ElementType type, CRevDetailedElement instance, string name) : base(type)
    {
      m_instances = new List<CRevDetailedElement>();
      // As in the base constructor, a failure while adding the first instance disposes what was
      // already built.
      bool lSuccess = false;
      try
      {
        m_instances.Add(instance);
        m_name = name;

        lSuccess = true;
      }
      finally
      {
        if (!lSuccess)
        {
          base.Dispose(true);
        }
      }
    }

    /// <summary>
    /// Indicate the bu type of this instance
    /// </summary>
    public override bool instanceBased
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        bool lInstBased = true;

        return lInstBased;
      }
    }

    /// <summary>
    /// Get the instances of this type
    /// </summary>
    public List<CRevDetailedElement> instances
    {
      get
      {
        List<CRevDetailedElement> lInstances = m_instances;

        return lInstances;
      }
    }

    /// <summary>
    /// Check if the product or any product instances can be modified
    /// </summary>
    public override bool modifyAllowed
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        bool lEditable;

        CRevDetailedElement lEl = null;

        // The first instance without edit permission stops the loop with false. An empty instance
        // list gives true. Permission on the type itself is not checked here, unlike in the base
        // class.
        using (List<CRevDetailedElement>.Enumerator lEnum = m_instances.GetEnumerator())
        {
          while (lEnum.MoveNext())
          {
            lEl = lEnum.Current;

            if (!lEl.PermissionToEdit)
            {
              GC.KeepAlive(this);

              return false;
            }
          }
        }

        lEditable = true;

        return lEditable;
      }
    }

    /// <summary>
    /// Indicate that items of the specified category can have instances
    /// </summary>
    /// <param name="categoryId">A built in category identifier</param>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public static bool isInstanceCategory(BuiltInCategory categoryId)
    {
      bool lIsInstance;
      // The category id is taken as an offset from a fixed base id. For example, a category whose
      // value is -2008130 gives 2 and counts as an instance category. Every category not listed
      // gives false.
      switch (((int)categoryId - -2008132))
      {
        case 0:
        case 2:
        case 82:
        case 83:
        case 88:
        case 112:
        case 122:
        case 132:
          lIsInstance = true;
          break;
        default:
          lIsInstance = false;
          break;
      }

      return lIsInstance;
    }

    /// <summary>
    /// Add an instance to this item
    /// </summary>
    /// <param name="elem">A detailed element</param>
    public void addInstance(CRevDetailedElement elem)
    {
      if (elem == null)
      {
        throw new System.ArgumentNullException("elem");
      }

      // Null is rejected so modifyAllowed and grouping never meet a null instance added through
      // this method.
      m_instances.Add(elem);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Create a string of concatenated properties grouping strings
    /// </summary>
    /// <param name="revElem">Detailed element with the parameters</param>
    /// <param name="groupingProps">Ids of the built in grouping properties</param>
    /// <returns>Concatenated string value</returns>
    public static string groupingStringOf(CRevDetailedElement revElem, List<int> groupingProps)
    {
      string lName = null;

      // Asking for a grouping string with no properties is an error rather than an empty string.
      if (groupingProps == null || groupingProps.Count == 0)
      {
        throw new System.ArgumentException("groupingProps must have values");
      }

      lName = string.Empty;

      using (List<int>.Enumerator lPropEnum = groupingProps.GetEnumerator())
      {
        while (lPropEnum.MoveNext())
        {
          int lProp = lPropEnum.Current;

          // A separator goes in only after a non-empty result. With the values "A" and "B" the
          // result is "A / B". With the values "" and "B" it is just "B", with no leading
          // separator.
          if (!string.IsNullOrEmpty(lName))
          {
            lName += " / ";
          }

          // The ids are cast to property ids as given. Each value is appended in list order, so
          // the order of groupingProps sets the grouping text.
          CRevProperty lAux = new CRevProperty((CRvtProperty.Id)lProp, (CRevElement)revElem);
          lName += lAux.valueAsString();
        }
      }

      string lResult = lName;

      return lResult;
    }
  }

  /// <summary>
  /// Base class for project item factories
  /// </summary>
  public abstract class CRevProjectProductItemFactory : Welvidor.BelviLix.Interfaces.IRevProgressible
  {
    private EventHandler<CRevProgressEventArgs> m_progressStepped;
    private EventHandler<CRevProgressEventArgs> m_progressEnded;
    private EventHandler<CRevProgressEventArgs> m_progressStarted;
    private EventHandler<CRevProgressEventArgs> m_progressReset;
    private FamilyTreeManager m_familyTreeManager;
    protected Document m_document;

    /// <summary>
    /// Create a product item of an element
    /// </summary>
    /// <param name="elem">Element of the product</param>
    /// <returns>New product item</returns>
    protected abstract CRevProjectItem createProductItem(Element elem);

    /// <summary>
    /// Create the grouped product items of an element
    /// </summary>
    /// <param name="elem">Element of the products</param>
    /// <returns>List of the product items</returns>
    protected abstract List<CRevProjectProductItem> createGroupedProducts(Element elem);

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc">Revit document of this factory</param>
    public CRevProjectProductItemFactory(Document doc)
    {
      m_document = doc;

    }

    /// <summary>
    /// Notify progress (optional)
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressStepped
    {
      // Add and remove lock on this instance, so combining and removing handlers do not lose
      // concurrent subscriptions.
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      add
      {
        m_progressStepped = System.Delegate.Combine(m_progressStepped, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      remove
      {
        m_progressStepped = System.Delegate.Remove(m_progressStepped, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
    }

    [SpecialName]
    protected virtual void raise_progressStepped(object value0, CRevProgressEventArgs value1)
    {
      EventHandler<CRevProgressEventArgs> progressstepped = null;
      // The delegate is copied to a local first. This way a handler removed on another thread
      // between the null check and the call cannot cause a null invocation.
      progressstepped = m_progressStepped;

      if (progressstepped != null)
      {
        progressstepped(value0, value1);
      }
    }

    /// <summary>
    /// Notify progress end (optional)
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressEnded
    {
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      add
      {
        m_progressEnded = System.Delegate.Combine(m_progressEnded, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      remove
      {
        m_progressEnded = System.Delegate.Remove(m_progressEnded, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
    }

    [SpecialName]
    protected virtual void raise_progressEnded(object value0, CRevProgressEventArgs value1)
    {
      EventHandler<CRevProgressEventArgs> progressended = null;
      // The local copy guards against concurrent removal, as in raise_progressStepped.
      progressended = m_progressEnded;

      if (progressended != null)
      {
        progressended(value0, value1);
      }
    }

    /// <summary>
    /// Notify the start of progress
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressStarted
    {
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      add
      {
        m_progressStarted = System.Delegate.Combine(m_progressStarted, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      remove
      {
        m_progressStarted = System.Delegate.Remove(m_progressStarted, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
    }

    [SpecialName]
    protected virtual void raise_progressStarted(object value0, CRevProgressEventArgs value1)
    {
      EventHandler<CRevProgressEventArgs> progressstarted = null;
      // The local copy guards against concurrent removal, as in raise_progressStepped.
      progressstarted = m_progressStarted;

      if (progressstarted != null)
      {
        progressstarted(value0, value1);
      }
    }

    /// <summary>
    /// Notify that progress is reset (optional)
    /// </summary>
    public virtual event EventHandler<CRevProgressEventArgs> progressReset
    {
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      add
      {
        m_progressReset = System.Delegate.Combine(m_progressReset, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      remove
      {
        m_progressReset = System.Delegate.Remove(m_progressReset, value) as EventHandler<CRevProgressEventArgs>;

        GC.KeepAlive(this);
      }
    }

    [SpecialName]
    protected virtual void raise_progressReset(object value0, CRevProgressEventArgs value1)
    {
      EventHandler<CRevProgressEventArgs> progressreset = null;
      // The local copy guards against concurrent removal, as in raise_progressStepped.
      progressreset = m_progressReset;

      if (progressreset != null)
      {
        progressreset(value0, value1);
      }
    }

    /// <summary>
    /// Get or set the manager for loaded families in this model
    /// </summary>
    public FamilyTreeManager familyTreeManager
    {
      get
      {
        FamilyTreeManager lManager = m_familyTreeManager;

        return lManager;
      }
      set
      {
        m_familyTreeManager = value;
      }
    }

    /// <summary>
    /// Create a category item
    /// </summary>
    /// <param name="id">Id of the category</param>
    /// <param name="name">Name of the category</param>
    /// <returns>New Category item</returns>
    protected virtual CRevProjectCategoryItem createCategoryItem(long id, string name)
    {
      CRevProjectCategoryItem lDescCatItem;

      // An empty or null name uses the id-only constructor, so the category item supplies its own
      // name.
      if (string.IsNullOrEmpty(name))
      {
        GC.KeepAlive(this);
        lDescCatItem = new CRevProjectCategoryItem(id);
      }
      else
      {
        lDescCatItem = new CRevProjectCategoryItem(id, name);
      }

      return lDescCatItem;
    }

    /// <summary>
    /// Fetch all types of a building category
    /// </summary>
    /// <param name="cat">Revit building category</param>
    /// <returns>List of the types of the category</returns>
    protected virtual List<Element> fetchElementsOfCategory(BuiltInCategory cat)
    {
      List<Element> lElems = null;
      List<Element> lTypes = null;
      List<Element> lRtn;
      ElementType lType = null;
      // familyTreeManager must be set before this is called. A null or empty result gives an empty
      // list, never null.
      lTypes = familyTreeManager.ElementTypes(m_document, cat);
      lElems = new List<Element>();

      if (lTypes == null || lTypes.Count == 0)
      {
        GC.KeepAlive(this);
        lRtn = lElems;
      }
      else
      {
        using (List<Element>.Enumerator lEnum = lTypes.GetEnumerator())
        {
          while (lEnum.MoveNext())
          {
            // Every fetched element is cast to ElementType. An element of another kind makes the
            // cast throw.
            lType = (ElementType)lEnum.Current;
            lElems.Add(lType);
          }
        }

        GC.KeepAlive(this);

        lRtn = lElems;
      }

      return lRtn;
    }

    /// <summary>
    /// Find a child class item of the specified manufacturer
    /// </summary>
    /// <param name="descCategory">The description category of the parent of the class where to search</param>
    /// <param name="id">Manufacturer ID to search for</param>
    /// <returns></returns>
    protected CRevProjectCategoryItem findPartClass(CRevProjectCategoryItem descCategory, int id)
    {
      CRevProjectCategoryItem lClass;

      // Only direct children are searched, and only category items. The first one whose
      // classification equals the id is returned. Null is returned when none matches.
      using (IEnumerator<CRevProjectItem> lEnum = descCategory.children.GetEnumerator())
      {
        CRevProjectItem lItem = null;

        while (lEnum.MoveNext())
        {
          lItem = lEnum.Current;

          lClass = lItem as CRevProjectCategoryItem;

          if (lClass != null && lClass.classification == (long)id)
          {
            GC.KeepAlive(this);
            return lClass;
          }
        }
      }

      GC.KeepAlive(this);

      lClass = null;

      return lClass;
    }
  }

  /// <summary>
  /// Base class for revit element data
  /// </summary>
  public partial class CRevSizeInfo : IRevBimData
  {
    private DimensionData m_size;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="size">Size of the object</param>
    public CRevSizeInfo(DimensionData size)
    {
      m_size = size;

    }

    /// <summary>
    /// Get a property value
    /// </summary>
    /// <param name="propName">Value name for the height of the object</param>
    /// <returns>The specified dimension</returns>
    [SpecialName]
    public virtual object get_Item(string propName)
    {
      object lSizeValue;

      // The comparison is exact and case-sensitive. Any name other than "Width" or "Height" yields
      // null, which makes get_hasValue report false.
      if (propName == "Width")
      {
        object lWidth = (object)m_size.Width;

        GC.KeepAlive(this);
        lSizeValue = lWidth;
      }
      else if (propName == "Height")
      {
        object lHeight = (object)m_size.Height;

        GC.KeepAlive(this);
        lSizeValue = lHeight;
      }
      else
      {
        GC.KeepAlive(this);

        lSizeValue = null;
      }

      return lSizeValue;
    }

    /// <summary>
    /// Set a property value (does nothing in this implementation)
    /// </summary>
    /// <param name="propName">Property name to set</param>
    /// <param name="val">New value of the property</param>
    [SpecialName]
    public virtual void set_Item(string propName, object val)
    {
      // Size data is read-only. This always throws, and so does setValue, which forwards here.
      throw new System.InvalidOperationException("Can't set any values");
    }

    /// <summary>
    /// Check if this item is empty
    /// </summary>
    public virtual bool isEmpty
    {
      [return: MarshalAsAttribute(UnmanagedType.U1)]
      get
      {
        // Always false, even when the size holds no dimensions.
        bool lEmpty = false;

        return lEmpty;
      }
    }

    /// <summary>
    /// Check if this item has a property value
    /// </summary>
    /// <param name="propName">Name of the property</param>
    /// <returns>True if there is a value, else false</returns>
    [SpecialName]
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public virtual bool get_hasValue(string propName)
    {
      // A property has a value exactly when get_Item returns non-null.
      object lValue = get_Item(propName);

      int bHas;
      if (lValue != null)
      {
        bHas = 1;
      }
      else
      {
        bHas = 0;
      }

      bool lHasValue = bHas != 0;

      return lHasValue;
    }

    [IndexerName("valueByString")]
    public virtual object this[string propName]
    {
      get
      {
        object lVal = get_Item(propName);

        return lVal;
      }
    }

    /// <summary>
    /// Set a value of a RevitProperty string
    /// </summary>
    /// <param name="propName">RevitProperty name</param>
    /// <param name="val">New value of the RevitProperty</param>
    public virtual void setValue(string propName, object val)
    {
      set_Item(propName, val);
    }

    /// <summary>
    /// Compare this object to another
    /// </summary>
    /// <param name="obj">Another object to compare to</param>
    /// <returns></returns>
    public virtual int CompareTo(object obj)
    {
      // Every comparison reports equality, so sorting these objects leaves their relative order
      // undefined.
      int lResult = 0;

      return lResult;
    }
  }

  /// <summary>
  /// Revit category item of an IFC type
  /// </summary>
  public class CRevIfcTypeProjectCategoryItem : CRevProjectCategoryItem
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="id">Id of the category</param>
    /// <param name="name">Name of the category</param>
    public CRevIfcTypeProjectCategoryItem(long id, string name) : base(id, name) { }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="id">Id of the category</param>
    public CRevIfcTypeProjectCategoryItem(long id) : base(id) { }

    /// <summary>
    /// Validate this tree from parameter
    /// </summary>
    /// <param name="param">Parameter for the validation, like an Ifc Type</param>
    /// <returns>A list of missing items in this tree</returns>
    public override List<IRevBimItem> validate(object param)
    {
      CRevIfcType lIfcType = null;

      // Any parameter that is not a CRevIfcType gives null rather than an empty list. Callers must
      // tell the two apart.
      lIfcType = param as CRevIfcType;

      List<IRevBimItem> lRtn;
      if (lIfcType != null)
      {
        lRtn = CRevIfcTypeProjectProductItem.validateTree(this, lIfcType);
      }
      else
      {
        lRtn = null;
      }

      return lRtn;
    }
  }
}
