/*
 * Assigns IFC export classes to Revit element types. CRevIfcType holds an export-as class and a
 * subtype string, plus a list of child types that together form a searchable tree. Equality and
 * ordering use the trimmed strings. A CRevIfcType can write its two values onto an element's
 * parameters. The project product items check their children against a CRevIfcType root that is
 * passed in as an object. The value provider is a lazily created singleton that initialises from
 * an element's document on first use and again after each reset.
 */
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Element;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  #region IFC type tree handling
  public class CRevIfcTypeProjectProductItem : CRevProjectProductItem
  {
    /// <summary>
    /// For a FamilySymbol the name becomes family and symbol joined by a slash, e.g. family "Door"
    /// and symbol "900" give "Door/900". Other element types leave m_name as the base constructor
    /// set it.
    /// </summary>
    public CRevIfcTypeProjectProductItem(ElementType type) : base(type)
    {
      FamilySymbol fSymbol = null;
      // The flag is set only after the naming succeeds, so an exception thrown before then makes
      // the finally block dispose the partly built item before the exception propagates.
      bool ok = false;
      try
      {
        fSymbol = type as FamilySymbol;
        if (fSymbol != null)
        {
          m_name = fSymbol.Family.Name + "/" + fSymbol.Name;
        }
        ok = true;
      }
      finally
      {
        if (!ok)
          Dispose(true);
      }
    }

    /// <summary>
    /// Returns null when param is not a CRevIfcType; otherwise returns the merged results of the
    /// children.
    /// </summary>
    public override List<IRevBimItem> validate(object param)
    {
      CRevIfcType dbRoot = null;

      dbRoot = param as CRevIfcType;
      if (dbRoot != null)
        return validateTree(this, dbRoot);

      return null;
    }

    /// <summary>
    /// With no children the result is an empty list, not null.
    /// </summary>
    public static List<IRevBimItem> validateTree(CRevProjectItem pi, CRevIfcType dbRoot)
    {
      List<IRevBimItem> res = null;

      res = new List<IRevBimItem>();
      foreach (CRevProjectItem child in pi.children)
      {
        // Each child is validated against the same root and its items are appended in child order;
        // a child whose validate returns null makes AddRange throw.
        res.AddRange(child.validate(dbRoot));
      }
      return res;
    }
  } // CRevIfcTypeProjectProductItem

  public class CRevIfcTypeProjectProductInstanceItem : CRevProjectProductInstanceItem
  {
    public CRevIfcTypeProjectProductInstanceItem(ElementType type, CRevDetailedElement instance, string name) : base(type, instance, name)
    {
    }

    public override List<IRevBimItem> validate(object param)
    {
      CRevIfcType dbRoot = null;

      dbRoot = param as CRevIfcType;
      if (dbRoot != null)
        return CRevIfcTypeProjectProductItem.validateTree(this, dbRoot);
      return null;
    }

    /// <summary>
    /// Returns true only for the conduit, cable tray, pipe and duct categories listed here,
    /// including their fittings and flex variants; applyToElement uses this to write to the type's
    /// parameters instead of the element's own.
    /// </summary>
    public static bool isInstanceCategory(BuiltInCategory categoryId)
    {
      switch (categoryId)
      {
        case BuiltInCategory.OST_Conduit:
        case BuiltInCategory.OST_CableTray:
        case BuiltInCategory.OST_ConduitFitting:
        case BuiltInCategory.OST_CableTrayFitting:
        case BuiltInCategory.OST_FlexPipeCurves:
        case BuiltInCategory.OST_PipeFitting:
        case BuiltInCategory.OST_PipeCurves:
        case BuiltInCategory.OST_FlexDuctCurves:
        case BuiltInCategory.OST_DuctFitting:
        case BuiltInCategory.OST_DuctCurves:
          return true;

        default:
          break;
      }

      return false;
    }
  } // CRevIfcTypeProjectProductInstanceItem
  #endregion IFC type tree handling

  public partial class CRevIfcType : IRevBimData
  {
    private string m_ifcExportAs;
    private string m_ifcType;
    /// <summary>
    /// Child entries of this IFC type; find walks them recursively.
    /// </summary>
    private List<CRevIfcType> m_ifcTypes;

    public CRevIfcType(string ifcExportAs, string ifcType)
    {
      m_ifcExportAs = ifcExportAs;
      m_ifcType = ifcType;

      m_ifcTypes = new List<CRevIfcType>();
    }

    public CRevIfcType()
    {
      reset();
    }

    /// <summary>
    /// Two nulls are equal and one null is unequal; otherwise CompareTo decides, so "IfcWall "
    /// equals "IfcWall".
    /// </summary>
    public static bool operator ==(CRevIfcType ifcType, CRevIfcType otherIfcType)
    {
      if (ReferenceEquals(ifcType, null))
        return ReferenceEquals(otherIfcType, null);
      if (ReferenceEquals(otherIfcType, null)) return false;
      return (ifcType.CompareTo(otherIfcType) == 0);
    }
    public static bool operator !=(CRevIfcType ifcType, CRevIfcType otherIfcType) { return !(ifcType == otherIfcType); }

    public string ifcExportAs
    {
      get { return m_ifcExportAs; }
    }

    public string ifcType
    {
      get { return m_ifcType; }
    }

    public List<CRevIfcType> ifcTypes
    {
      get { return m_ifcTypes; }
      set { m_ifcTypes = value; }
    }

    public virtual object get_Item(string id)
    {
      if (id == "ifcExportAs")
        return ifcExportAs;
      if (id == "ifcType")
        return ifcType;
      return null;
    }

    /// <summary>
    /// An unknown id is ignored. A null value throws at ToString.
    /// </summary>
    public virtual void set_Item(string id, object value)
    {
      if (id == "ifcExportAs")
        m_ifcExportAs = value.ToString();
      if (id == "ifcType")
        m_ifcType = value.ToString();
    }

    [IndexerName("valueByString")]
    public virtual object this[string id]
    {
      get { return get_Item(id); }
    } // this

    /// <summary>
    /// Only the export-as class decides emptiness; a subtype alone still counts as empty.
    /// </summary>
    public virtual bool isEmpty
    {
      get { return String.IsNullOrEmpty(ifcExportAs); }
    }

    public virtual bool get_hasValue(string id)
    {
      if (id == "ifcExportAs")
      { return (!String.IsNullOrEmpty(m_ifcExportAs)); }
      if (id == "ifcType")
      { return (!String.IsNullOrEmpty(m_ifcType)); }
      return false;
    }

    /// <summary>
    /// Writes the class first, then the subtype, and stops at the first failure, so a failed class
    /// write leaves the subtype untouched.
    /// </summary>
    public virtual bool applyToElement(Autodesk.Revit.DB.Element elem)
    {
      CElementParameters elemParams = null;

      elemParams = new CElementParameters(elem);
      if (CRevIfcTypeProjectProductInstanceItem.isInstanceCategory(ElemId.GetCategoryValue(elem.Category.Id)))
      {
        elemParams = CElementParameters.typeParameters(elem);
      }
      if (!setIfcType(elemParams, ifcExportAs))
        return false;
      if (!setIfcSubType(elemParams, ifcType))
        return false;

      return true;
    }

    public virtual void setValue(string id, object val)
    {
      set_Item(id, val);
    }

    /// <summary>
    /// Orders by trimmed export-as first, then by trimmed subtype. For example, ("IfcDoor","DOOR")
    /// against ("IfcDoor","GATE") ties on the class and is decided by the subtype. A
    /// non-CRevIfcType obj throws InvalidCastException.
    /// </summary>
    public virtual int CompareTo(object obj)
    {
      int res = 0;
      CRevIfcType other = null;

      other = (CRevIfcType)obj;

      res = 0;

      res = ifcExportAs.Trim().CompareTo(other.ifcExportAs.Trim());
      if (res != 0) return (res);

      res = ifcType.Trim().CompareTo(other.ifcType.Trim());
      return (res);
    }

    /// <summary>
    /// Pre-order depth-first search that returns the first node equal under ==, this node included,
    /// or null when no node matches.
    /// </summary>
    public CRevIfcType find(CRevIfcType ifcType)
    {
      CRevIfcType subIfcType = null;

      if (this == ifcType) { return this; }

      foreach (CRevIfcType childIfcType in m_ifcTypes)
      {
        subIfcType = childIfcType.find(ifcType);
        if (subIfcType != null)
        {
          return subIfcType;
        }
      }
      return null;
    }

    /// <summary>
    /// Uses empty strings rather than null so that CompareTo and Trim can run on a reset instance.
    /// </summary>
    public void reset()
    {
      m_ifcExportAs = String.Empty;
      m_ifcType = String.Empty;
      m_ifcTypes = new List<CRevIfcType>();
    }

    /// <summary>
    /// Returns false for null parameters. Writes to the shared parameter unless it has no value
    /// while the plain "IfcExportAs" parameter has one.
    /// </summary>
    public static bool setIfcType(CElementParameters @params, string ifcType)
    {
      if (@params == null)
        return false;

      // There are some projects that have "IFC Type" set to Element_Type_Value and we want to allow using native IFC Export Type too
      if ((!@params.hasValue(CSharedParamId.IfcExportAs)) && (@params.hasValue("IfcExportAs")))
      {
        return @params.setValue<string>("IfcExportAs", ifcType);
      }
      return @params.setValue<string>(CSharedParamId.IfcExportAs, ifcType);
    }
    /// <summary>
    /// Uses the same fallback rule as setIfcType, here for the subtype parameters.
    /// </summary>
    public static bool setIfcSubType(CElementParameters @params, string ifcSubType)
    {
      if (@params == null)
        return false;
      if ((!@params.hasValue(CSharedParamId.IfcExportType)) && (@params.hasValue("IfcExportType")))
      {
        return @params.setValue<string>("IfcExportType", ifcSubType);
      }
      return @params.setValue<string>(CSharedParamId.IfcExportType, ifcSubType);
    }
  } // CRevIfcType

  public partial class CRevIfcTypeValueProvider
  {
    private ParameterValueProvider m_typeProvider;
    private ParameterValueProvider m_typeProvider_secondary;
    private ParameterValueProvider m_subTypeProvider;
    private ParameterValueProvider m_subTypeProvider_secondary;
    private bool m_initDone;

    public static CRevIfcTypeValueProvider instance
    {
      get
      {
        if (sm_instance == null)
          sm_instance = new CRevIfcTypeValueProvider();
        return (sm_instance);
      }
    }

    /// <summary>
    /// init runs only while m_initDone is false, using the document of the element passed at that
    /// moment; later calls with elements from other documents reuse that setup until reset.
    /// </summary>
    public CRevIfcType ifcType_type(Autodesk.Revit.DB.Element e)
    {
      if (m_initDone == false)
        init(e.Document);

      return ifcType(e);
    }

    /// <summary>
    /// Clears all four providers and the flag, so the next ifcType_type call initialises again.
    /// </summary>
    public void reset()
    {
      m_typeProvider = null;
      m_typeProvider_secondary = null;
      m_subTypeProvider = null;
      m_subTypeProvider_secondary = null;
      m_initDone = false;
    }
    private static CRevIfcTypeValueProvider sm_instance;
  }
}
