/*
 * Wraps a Revit AssemblyType and lazily fills in its category, numeric id, placed instances, and
 * tallies of element types, categories and part classes. The static get overloads turn a document
 * id or an AssemblyType into a wrapper, reusing one from a static dictionary keyed by the type's
 * UniqueId or constructing and caching a new one. Instances are found by scanning the document's
 * assembly elements for a matching type id. The category and every tally are copied from the first
 * instance found, so they stay empty or INVALID when the type has no instances. refresh discards
 * all filled values so the next read rescans, and clearCache drops every cached wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
  public class CRevAssemblyType
  {
    public AssemblyType assemblyType
    {
      get
      {
        AssemblyType result = m_assemblyType;
        return result;
      }
    }

    public Document document
    {
      get
      {
        Document result = m_assemblyType.Document;
        GC.KeepAlive(this);
        return result;
      }
    }

    public BuiltInCategory category
    {
      get
      {
        // INVALID marks the category as not yet resolved. With no instances it remains INVALID,
        // and because the instance list is already cached, later reads return INVALID without
        // rescanning the document.
        if (m_category == BuiltInCategory.INVALID)
        {
          CRevAssemblyInstance cRevAssemblyInstance = (from i in instances
                                                       select i).FirstOrDefault();
          if (cRevAssemblyInstance != null)
          {
            m_category = cRevAssemblyInstance.category;
          }
        }
        GC.KeepAlive(this);
        return m_category;
      }
    }

    public long id
    {
      get
      {
        // The numeric value of InvalidElementId is the sentinel for "not yet read", so the id is
        // fetched from the AssemblyType only while it still holds that value.
        if (m_id == ElemId.GetValue(ElementId.InvalidElementId))
        {
          ElementId id = assemblyType.Id;
          if (id != null && id != ElementId.InvalidElementId)
          {
            m_id = ElemId.GetValue(id);
          }
        }
        GC.KeepAlive(this);
        return m_id;
      }
    }

    public string name
    {
      get
      {
        string text = null;
        text = assemblyType.Name;
        // A null Name becomes an empty string, so callers never receive null.
        if (text == null)
        {
          text = string.Empty;
        }
        GC.KeepAlive(this);
        return text;
      }
    }

    public ICollection<CRevAssemblyInstance> instances
    {
      get
      {
        // Null means the document has not been scanned since the last reset. After the scan this
        // field always holds a list, possibly empty, so the scan runs once per reset.
        if (m_instances == null)
        {
          m_instances = getAssemblyInstances(this);
          if (m_instances == null)
          {
            m_instances = new List<CRevAssemblyInstance>();
          }
        }
        ICollection<CRevAssemblyInstance> result = ((m_instances != null) ? m_instances : (new List<CRevAssemblyInstance>()));
        return result;
      }
    }

    public ICollection<Element> instanceElements
    {
      get
      {
        // Builds a new list on every read and is not cached. It skips null wrappers and wrappers
        // whose instance is null.
        CRevAssemblyInstance cRevAssemblyInstance = null;
        IEnumerator<CRevAssemblyInstance> enumerator = null;
        List<Element> result = null;
        result = new List<Element>();
        enumerator = instances.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            cRevAssemblyInstance = enumerator.Current;
            if (cRevAssemblyInstance != null && cRevAssemblyInstance.instance != null)
            {
              result.Add(cRevAssemblyInstance.instance);
            }
          }
        }
        finally
        {
          enumerator?.Dispose();
        }
        GC.KeepAlive(this);
        return result;
      }
    }

    public ICollection<ElementType> elementTypes
    {
      get
      {
        IEnumerator<ElementType> enumerator = null;
        ElementType elementType = null;
        CRevAssemblyInstance cRevAssemblyInstance = null;
        // An empty list counts as "not filled". If the first instance reports no element types,
        // each read asks that instance again. Null entries are skipped.
        if (m_elementTypes.Count <= 0)
        {
          cRevAssemblyInstance = instances.FirstOrDefault();
          if (cRevAssemblyInstance != null)
          {
            enumerator = cRevAssemblyInstance.elementTypes.GetEnumerator();
            try
            {
              while (enumerator.MoveNext())
              {
                elementType = enumerator.Current;
                if (!(elementType == null))
                {
                  m_elementTypes.Add(elementType);
                }
              }
            }
            finally
            {
              enumerator?.Dispose();
            }
          }
        }
        GC.KeepAlive(this);
        return m_elementTypes;
      }
    }

    public IDictionary<ElementId, int> elementTypeIds
    {
      get
      {
        IEnumerator<KeyValuePair<ElementId, int>> enumerator = null;
        CRevAssemblyInstance cRevAssemblyInstance = null;
        // The counts come from the first instance alone, and the same empty-means-unfilled check
        // applies as for elementTypes.
        if (m_elementTypeIds.Count <= 0)
        {
          cRevAssemblyInstance = instances.FirstOrDefault();
          if (cRevAssemblyInstance != null)
          {
            enumerator = cRevAssemblyInstance.elementTypeIds.GetEnumerator();
            try
            {
              while (enumerator.MoveNext())
              {
                KeyValuePair<ElementId, int> current = enumerator.Current;
                m_elementTypeIds.Add(current.Key, current.Value);
              }
            }
            finally
            {
              enumerator?.Dispose();
            }
          }
        }
        GC.KeepAlive(this);
        return m_elementTypeIds;
      }
    }

    public IDictionary<BuiltInCategory, int> categories
    {
      get
      {
        IEnumerator<KeyValuePair<BuiltInCategory, int>> enumerator = null;
        CRevAssemblyInstance cRevAssemblyInstance = null;
        // Example: if the first instance reports {OST_StructuralFraming: 3},
        // getCategoryCount(OST_StructuralFraming) returns 3 and any other category returns 0.
        if (m_categories.Count <= 0)
        {
          cRevAssemblyInstance = instances.FirstOrDefault();
          if (cRevAssemblyInstance != null)
          {
            enumerator = cRevAssemblyInstance.categories.GetEnumerator();
            try
            {
              while (enumerator.MoveNext())
              {
                KeyValuePair<BuiltInCategory, int> current = enumerator.Current;
                m_categories.Add(current.Key, current.Value);
              }
            }
            finally
            {
              enumerator?.Dispose();
            }
          }
        }
        GC.KeepAlive(this);
        return m_categories;
      }
    }

    public IDictionary<int, int> partClasses
    {
      get
      {
        IEnumerator<KeyValuePair<int, int>> enumerator = null;
        CRevAssemblyInstance cRevAssemblyInstance = null;
        if (m_partClasses.Count <= 0)
        {
          cRevAssemblyInstance = instances.FirstOrDefault();
          if (cRevAssemblyInstance != null)
          {
            enumerator = cRevAssemblyInstance.partClasses.GetEnumerator();
            try
            {
              while (enumerator.MoveNext())
              {
                KeyValuePair<int, int> current = enumerator.Current;
                m_partClasses.Add(current.Key, current.Value);
              }
            }
            finally
            {
              enumerator?.Dispose();
            }
          }
        }
        GC.KeepAlive(this);
        return m_partClasses;
      }
    }

    /// <summary>
    /// Never null, because both constructors reject a null type before storing it.
    /// </summary>
    protected AssemblyType m_assemblyType;

    protected BuiltInCategory m_category;

    protected long m_id;

    /// <summary>
    /// Null means not yet scanned, while an empty list means scanned with no instances found.
    /// </summary>
    protected List<CRevAssemblyInstance> m_instances;

    protected List<ElementType> m_elementTypes;

    protected Dictionary<ElementId, int> m_elementTypeIds;

    protected Dictionary<BuiltInCategory, int> m_categories;

    protected Dictionary<int, int> m_partClasses;

    /// <summary>
    /// Shared by all wrappers across documents and keyed by UniqueId. Entries stay until clearCache
    /// runs or addToCache overwrites them.
    /// </summary>
    protected static Dictionary<string, CRevAssemblyType> sm_cache = new Dictionary<string, CRevAssemblyType>();

    /// <summary>
    /// m_assemblyType must be set before addToCache, because addToCache reads the UniqueId through
    /// it.
    /// </summary>
    protected CRevAssemblyType(AssemblyType asmType, [MarshalAs(UnmanagedType.U1)] bool cacheIt)
    {
      if (asmType == null)
      {
        throw new ArgumentException("asmType is null");
      }
      m_assemblyType = asmType;
      resetFields();
      if (cacheIt)
      {
        addToCache(this);
      }
    }

    /// <summary>
    /// This public constructor never caches, so a later get for the same type builds and caches a
    /// separate wrapper.
    /// </summary>
    public CRevAssemblyType(AssemblyType asmType)
    {
      if (asmType == null)
      {
        throw new ArgumentException("asmType is null");
      }
      m_assemblyType = asmType;
      resetFields();
    }

    public static void clearCache()
    {
      sm_cache.Clear();
    }

    /// <summary>
    /// Converts the numeric id through ElemId.Create and delegates to the ElementId overload.
    /// </summary>
    public static CRevAssemblyType get(Document doc, long asmTypeId)
    {
      CRevAssemblyType result = get(doc, ElemId.Create(asmTypeId));
      return result;
    }

    /// <summary>
    /// Throws ArgumentException for a null or invalid id. It returns null when the element is
    /// missing or is not an AssemblyType.
    /// </summary>
    public static CRevAssemblyType get(Document doc, ElementId asmTypeId)
    {
      AssemblyType assemblyType = null;
      if (asmTypeId == null)
      {
        throw new ArgumentException("asmTypeId is null");
      }
      if (asmTypeId == ElementId.InvalidElementId)
      {
        throw new ArgumentException("asmTypeId is invalid");
      }
      assemblyType = doc.GetElement(asmTypeId) as AssemblyType;
      return (assemblyType == null) ? null : get(assemblyType);
    }

    /// <summary>
    /// A cache hit returns the existing wrapper with whatever it has already filled in, which may
    /// be stale until refresh. On a miss, a UniqueId that is null or empty yields a new, uncached
    /// wrapper on every call.
    /// </summary>
    public static CRevAssemblyType get(AssemblyType asmType)
    {
      CRevAssemblyType cRevAssemblyType = null;
      if (asmType == null)
      {
        throw new ArgumentException("asmType is null");
      }
      cRevAssemblyType = findInCache(asmType);
      return (cRevAssemblyType != null) ? cRevAssemblyType : new CRevAssemblyType(asmType, cacheIt: true);
    }

    /// <summary>
    /// Leaves the wrapped type and the cache entry untouched. Only the lazily filled values are
    /// discarded, and the next read of instances rescans the document.
    /// </summary>
    public void refresh()
    {
      resetFields();
    }

    public bool hasInstances()
    {
      bool result = instances.Count > 0;
      GC.KeepAlive(this);
      return result;
    }

    /// <summary>
    /// Goes through get, so it can create and cache a wrapper as a side effect.
    /// </summary>
    public static BuiltInCategory categoryOf(AssemblyType asmType)
    {
      BuiltInCategory result = get(asmType).category;
      return result;
    }

    /// <summary>
    /// The location is passed through global::Module1.ayym before placement. A null result from
    /// PlaceInstance gives null. The new instance is not added to the cached instance list, so
    /// instances and hasInstances miss it until refresh.
    /// </summary>
    public CRevAssemblyInstance createInstance(XYZ location_mm)
    {
      AssemblyInstance assemblyInstance = null;
      if (location_mm == null)
      {
        throw new ArgumentException("location is null");
      }
      assemblyInstance = AssemblyInstance.PlaceInstance(document, assemblyType.Id, global::Module1.ayym(location_mm));
      if (assemblyInstance == null)
      {
        GC.KeepAlive(this);
        return null;
      }
      return new CRevAssemblyInstance(assemblyInstance);
    }

    /// <summary>
    /// A category absent from the first instance's tallies counts as 0.
    /// </summary>
    public int getCategoryCount(BuiltInCategory cat)
    {
      int value = 0;
      if (!categories.TryGetValue(cat, out value))
      {
        value = 0;
      }
      GC.KeepAlive(this);
      return value;
    }

    /// <summary>
    /// Looks the part class up in the tally copied from the first instance and returns 0 when it is
    /// absent.
    /// </summary>
    public int getPartClassCount(int pc)
    {
      int value = 0;
      if (!partClasses.TryGetValue(pc, out value))
      {
        value = 0;
      }
      GC.KeepAlive(this);
      return value;
    }

    /// <summary>
    /// Returns true as soon as any category key of asmType1 has a positive count in asmType2. For
    /// example, keys {Walls, Floors} against counts {Floors: 2} give true. It returns false when
    /// asmType1 has no categories, which happens when it has no instances.
    /// </summary>
    public static bool haveSameCategory(CRevAssemblyType asmType1, CRevAssemblyType asmType2)
    {
      IEnumerator<BuiltInCategory> enumerator = null;
      if (asmType1 == null)
      {
        throw new ArgumentException("asmType1 is null");
      }
      if (asmType2 == null)
      {
        throw new ArgumentException("asmType2 is null");
      }
      enumerator = asmType1.categories.Keys.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          BuiltInCategory current = enumerator.Current;
          if (asmType2.getCategoryCount(current) > 0)
          {
            return true;
          }
        }
      }
      finally
      {
        enumerator?.Dispose();
      }
      return false;
    }

    /// <summary>
    /// The collections are set to fresh empty ones rather than null, because their getters treat an
    /// empty collection as unfilled and refill it from the first instance.
    /// </summary>
    protected void resetFields()
    {
      m_category = BuiltInCategory.INVALID;
      m_id = ElemId.GetValue(ElementId.InvalidElementId);
      m_instances = null;
      m_elementTypes = new List<ElementType>();
      m_elementTypeIds = new Dictionary<ElementId, int>();
      m_categories = new Dictionary<BuiltInCategory, int>();
      m_partClasses = new Dictionary<int, int>();
    }

    /// <summary>
    /// Assigning through the indexer replaces any earlier wrapper for the same UniqueId. An empty
    /// UniqueId leaves the object uncached.
    /// </summary>
    protected static void addToCache(CRevAssemblyType obj)
    {
      string uniqueId = null;
      if (obj == null)
      {
        throw new ArgumentException("obj is null");
      }
      uniqueId = obj.assemblyType.UniqueId;
      if (!string.IsNullOrEmpty(uniqueId))
      {
        sm_cache[uniqueId] = obj;
      }
    }

    /// <summary>
    /// Returns null either when the UniqueId is empty or when nothing is cached under it.
    /// </summary>
    protected static CRevAssemblyType findInCache(AssemblyType asmType)
    {
      string uniqueId = null;
      CRevAssemblyType value = null;
      if (asmType == null)
      {
        throw new ArgumentException("asmType is null");
      }
      uniqueId = asmType.UniqueId;
      if (string.IsNullOrEmpty(uniqueId))
      {
        return null;
      }
      value = null;
      if (!sm_cache.TryGetValue(uniqueId, out value))
      {
        return null;
      }
      return value;
    }

    /// <summary>
    /// Scans every OST_Assemblies element in the document and wraps each AssemblyInstance whose
    /// type id equals this type's id. It never returns null: an invalid type id or a null element
    /// list gives an empty list.
    /// </summary>
    protected static List<CRevAssemblyInstance> getAssemblyInstances(CRevAssemblyType assemblyType)
    {
      List<CRevAssemblyInstance> result = null;
      ElementId typeId = null;
      AssemblyInstance assemblyInstance = null;
      ElementId id = null;
      List<Element> list = null;
      Element element = null;
      assemblyInstance = null;
      typeId = null;
      if (assemblyType == null)
      {
        throw new ArgumentException("assemblyType is null");
      }
      result = new List<CRevAssemblyInstance>();
      id = assemblyType.assemblyType.Id;
      if (id == null || id == ElementId.InvalidElementId)
      {
        return result;
      }
      list = ElementIter.ElementInstances(assemblyType.document, BuiltInCategory.OST_Assemblies);
      if (list == null)
      {
        return result;
      }
      foreach (Element item in list)
      {
        element = item;
        assemblyInstance = element as AssemblyInstance;
        if (assemblyInstance != null)
        {
          typeId = assemblyInstance.GetTypeId();
          if (!(typeId == null) && !(typeId == ElementId.InvalidElementId) && typeId == id)
          {
            // Each scan creates new wrapper objects, so wrappers from before a refresh are not
            // reused.
            result.Add(new CRevAssemblyInstance(assemblyInstance));
          }
        }
      }
      return result;
    }
  }
}
