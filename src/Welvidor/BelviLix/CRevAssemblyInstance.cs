/*
 * Wraps a Revit AssemblyInstance and answers questions about it: its member ids and elements,
 * their distinct types, and counts of members per type, per category and per part class. It also
 * gives the assembly's type, naming category, id, location and axes, and can rotate it. Most
 * collections are filled on first read and kept in fields: elementIds feeds elements, and elements
 * feeds the type, category and part-class tallies and the filter methods. resetFields, called by
 * the constructor and by refresh, puts every cache back to its empty or invalid state, so call
 * refresh after membership changes for the getters to see them.
 */
namespace Welvidor.BelviLix
{
    using Welvidor;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using Autodesk.Revit.DB;
    using System;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;

    public class CRevAssemblyInstance
    {
        /// <summary>
        /// The wrapped assembly that every getter reads from; the constructor rejects null.
        /// </summary>
        protected AssemblyInstance m_instance;
        /// <summary>
        /// Stays null until assemblyType finds an AssemblyType, and while null the lookup is tried
        /// again on each read.
        /// </summary>
        protected CRevAssemblyType m_type;
        /// <summary>
        /// BuiltInCategory.INVALID here means the category has not been read yet (see category).
        /// </summary>
        protected BuiltInCategory m_category;
        /// <summary>
        /// Holds the value of InvalidElementId until id first reads a valid one.
        /// </summary>
        protected long m_id;
        /// <summary>
        /// Member ids as long values, and the elements they resolve to. An empty list means not yet
        /// filled, so for an assembly with no members they are looked up again on every read.
        /// </summary>
        protected List<long> m_elemIds;
        protected List<Element> m_elems;
        protected List<ElementType> m_elementTypes;
        /// <summary>
        /// Tallies of member elements keyed by type id, category and part class, each filled on its
        /// first read.
        /// </summary>
        protected Dictionary<ElementId, int> m_elementTypeIds;
        protected Dictionary<BuiltInCategory, int> m_categories;
        protected Dictionary<int, int> m_partClasses;

        /// <summary>
        /// The caches start null, so resetFields must run here before any getter can be used.
        /// </summary>
        public CRevAssemblyInstance(AssemblyInstance asmInst)
        {
            if (asmInst == null)
            {
                throw new ArgumentException("asmInst is null");
            }
            this.m_instance = asmInst;
            this.resetFields();
        }

        /// <summary>
        /// Drops every cached value so the next reads query the assembly again; the wrapped
        /// instance is kept.
        /// </summary>
        public void refresh()
        {
            this.resetFields();
        }

        /// <summary>
        /// Unlike the category property, this returns INVALID only when NamingCategoryId is null.
        /// An InvalidElementId is handed to ElemId.GetCategoryValue as is, and nothing is cached.
        /// </summary>
        public static BuiltInCategory categoryOf(AssemblyInstance asmInst)
        {
            if (asmInst == null)
            {
                throw new ArgumentException("asmInst is null");
            }
            ElementId namingCategoryId = asmInst.NamingCategoryId;
            if (namingCategoryId != null)
            {
                return ElemId.GetCategoryValue(namingCategoryId);
            }
            return BuiltInCategory.INVALID;
        }

        /// <summary>
        /// Asks Revit whether this one element may go into a new assembly, with no naming category
        /// given, and returns the opposite: true whenever that check fails. An element without a
        /// valid id or document gives false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isPartOfAssembly(Element elem)
        {
            if (elem == null)
            {
                throw new ArgumentException("elem is null");
            }
            ElementId id = elem.Id;
            if ((id == null) || (id == ElementId.InvalidElementId))
            {
                return false;
            }
            Document document = elem.Document;
            if (document == null)
            {
                return false;
            }
            List<ElementId> elementIds = new List<ElementId>();
            elementIds.Add(id);
            if (AssemblyInstance.AreElementsValidForAssembly(document, elementIds, ElementId.InvalidElementId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads through categories, so the first call can fill that tally; a category with no
        /// members gives 0.
        /// </summary>
        public int getCategoryCount(BuiltInCategory cat)
        {
            int num = 0;
            if (!this.categories.TryGetValue(cat, out num))
            {
                num = 0;
            }
            GC.KeepAlive(this);
            return num;
        }

        /// <summary>
        /// Works like getCategoryCount but over partClasses. Part class 0 also counts members with
        /// no type or no part class parameter.
        /// </summary>
        public int getPartClassCount(int pc)
        {
            int num = 0;
            if (!this.partClasses.TryGetValue(pc, out num))
            {
                num = 0;
            }
            GC.KeepAlive(this);
            return num;
        }

        /// <summary>
        /// Scans elements on each call, with no caching. Elements whose Category is missing or has
        /// an invalid id are never returned, even when cat is INVALID.
        /// </summary>
        public ICollection<Element> getElementsOfCategory(BuiltInCategory cat)
        {
            List<Element> lstElems = new List<Element>();
            foreach (Element et in this.elements)
            {
                if (et != null)
                {
                    Category familyCategory = et.Category;
                    if (familyCategory != null)
                    {
                        ElementId id = familyCategory.Id;
                        if ((id != null) && (id != ElementId.InvalidElementId))
                        {
                            if (ElemId.GetCategoryValue(id) != cat)
                            {
                                continue;
                            }
                            lstElems.Add(et);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return lstElems;
        }

        /// <summary>
        /// Looks up each member's part class through getPartClass, which means one type lookup per
        /// element. With partClass 0 it also returns members whose type or parameter is missing.
        /// </summary>
        public ICollection<Element> getElementsOfPartClass(int partClass)
        {
            List<Element> lstElems = new List<Element>();
            foreach (Element et in this.elements)
            {
                if (et == null)
                {
                    continue;
                }
                int num = this.getPartClass(et);
                if (num != partClass)
                {
                    continue;
                }
                lstElems.Add(et);
            }
            GC.KeepAlive(this);
            return lstElems;
        }

        /// <summary>
        /// Rotates the whole assembly instance, found by its id, about an unbound line through
        /// center_mm along axis; center_mm goes through mm2ft and angle_deg through deg2rad before
        /// the Revit call. An angle below 0.001 degrees in size, such as 0.0005 or -0.0009, returns
        /// true with no change. Every path that does not throw returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool rotate(XYZ center_mm, XYZ axis, double angle_deg)
        {
            if (center_mm == null)
            {
                throw new ArgumentException("center_mm is null");
            }
            if (axis.IsZeroLength())
            {
                throw new ArgumentException("axis is invalid");
            }
            // A unit direction for the line; the zero-length axis it could not normalize was
            // rejected just above.
            axis = axis.Normalize();
            if (Math.Abs(angle_deg) < 0.001)
            {
                GC.KeepAlive(this);
                return true;
            }
            // Revit geometry works in feet internally, which is why the millimetre center goes
            // through mm2ft first.
            Line line = Line.CreateUnbound(center_mm.mm2ft(), axis);
            ElementTransformUtils.RotateElement(this.document, ElemId.Create(this.id), line, angle_deg.deg2rad());
            GC.KeepAlive(this);
            return true;
        }

        public AssemblyInstance instance =>
            this.m_instance;

        public Document document
        {
            get
            {
                Document document = this.instance.Document;
                GC.KeepAlive(this);
                return document;
            }
        }

        /// <summary>
        /// Resolved from the instance's type id. It stays null when the type id is invalid or the
        /// element is not an AssemblyType, and then the lookup is repeated on every read.
        /// </summary>
        public CRevAssemblyType assemblyType
        {
            get
            {
                if (this.m_type == null)
                {
                    ElementId typeId = this.instance.GetTypeId();
                    if ((typeId != null) && (typeId != ElementId.InvalidElementId))
                    {
                        Element element = this.instance.Document.GetElement(typeId);
                        if (element != null)
                        {
                            AssemblyType et = element as AssemblyType;
                            if (et != null)
                            {
                                this.m_type = CRevAssemblyType.get(et);
                            }
                        }
                    }
                }
                GC.KeepAlive(this);
                return this.m_type;
            }
        }

        /// <summary>
        /// If the instance has no valid naming category, the value stays INVALID and the lookup
        /// repeats on each read.
        /// </summary>
        public BuiltInCategory category
        {
            get
            {
                if (this.m_category == BuiltInCategory.INVALID)
                {
                    ElementId namingCategoryId = this.instance.NamingCategoryId;
                    if ((namingCategoryId != null) && (namingCategoryId != ElementId.InvalidElementId))
                    {
                        this.m_category = ElemId.GetCategoryValue(namingCategoryId);
                    }
                }
                GC.KeepAlive(this);
                return this.m_category;
            }
        }

        /// <summary>
        /// m_id holds the invalid id's value until the instance reports a valid id, which is then
        /// kept until refresh.
        /// </summary>
        public long id
        {
            get
            {
                if (this.m_id == ElemId.GetValue(ElementId.InvalidElementId))
                {
                    ElementId id = this.instance.Id;
                    if ((id != null) && (id != ElementId.InvalidElementId))
                    {
                        this.m_id = ElemId.GetValue(id);
                    }
                }
                GC.KeepAlive(this);
                return this.m_id;
            }
        }

        /// <summary>
        /// The point of a point-based location, run through asMM. It is null when the location is
        /// not a LocationPoint or has no point.
        /// </summary>
        public XYZ location_mm
        {
            get
            {
                LocationPoint location = this.instance.Location as LocationPoint;
                if (location == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                if (location.Point == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                XYZ xyz = location.Point.asMM();
                GC.KeepAlive(this);
                return xyz;
            }
        }

        /// <summary>
        /// Derived from location_mm through mm2ft, so it is null in the same cases.
        /// </summary>
        public XYZ location_ft
        {
            get
            {
                XYZ xyz = this.location_mm;
                if (xyz == null)
                {
                    return null;
                }
                XYZ xyz2 = xyz.mm2ft();
                GC.KeepAlive(this);
                return xyz2;
            }
        }

        /// <summary>
        /// direction and normal are the normalized X and Z axes of the instance transform; either
        /// can be null.
        /// </summary>
        public XYZ direction =>
            this.basisX;

        public XYZ normal =>
            this.basisZ;

        /// <summary>
        /// The unit X axis of the instance transform, or null when there is no transform or the
        /// axis has zero length. basisY and basisZ follow the same steps for their own axes.
        /// </summary>
        public XYZ basisX
        {
            get
            {
                XYZ xyz = null;
                Transform transform = this.instance.GetTransform();
                if (transform == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                xyz = transform.BasisX;
                if (xyz == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                if (xyz.IsZeroLength())
                {
                    GC.KeepAlive(this);
                    return null;
                }
                XYZ xyz2 = xyz.Normalize();
                GC.KeepAlive(this);
                return xyz2;
            }
        }

        public XYZ basisY
        {
            get
            {
                XYZ xyz = null;
                Transform transform = this.instance.GetTransform();
                if (transform == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                xyz = transform.BasisY;
                if (xyz == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                if (xyz.IsZeroLength())
                {
                    GC.KeepAlive(this);
                    return null;
                }
                XYZ xyz2 = xyz.Normalize();
                GC.KeepAlive(this);
                return xyz2;
            }
        }

        public XYZ basisZ
        {
            get
            {
                XYZ xyz = null;
                Transform transform = this.instance.GetTransform();
                if (transform == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                xyz = transform.BasisZ;
                if (xyz == null)
                {
                    GC.KeepAlive(this);
                    return null;
                }
                if (xyz.IsZeroLength())
                {
                    GC.KeepAlive(this);
                    return null;
                }
                XYZ xyz2 = xyz.Normalize();
                GC.KeepAlive(this);
                return xyz2;
            }
        }

        /// <summary>
        /// Resolves elementIds against the document on first read. Ids with no element, such as
        /// deleted members, are skipped, so this can hold fewer entries than elementIds.
        /// </summary>
        public ICollection<Element> elements
        {
            get
            {
                if (this.m_elems.Count <= 0)
                {
                    foreach (long num in this.elementIds)
                    {
                        Element element = this.document.GetElement(ElemId.Create(num));
                        if (element == null)
                        {
                            continue;
                        }
                        this.m_elems.Add(element);
                    }
                }
                GC.KeepAlive(this);
                return this.m_elems;
            }
        }

        /// <summary>
        /// Copies the assembly's member ids as long values, dropping null or invalid ids. This list
        /// is the only source for elements and for every count below.
        /// </summary>
        public ICollection<long> elementIds
        {
            get
            {
                if (this.m_elemIds.Count <= 0)
                {
                    ICollection<ElementId> memberIds = this.instance.GetMemberIds();
                    if (memberIds != null)
                    {
                        foreach (ElementId id in memberIds)
                        {
                            if ((id != null) && (id != ElementId.InvalidElementId))
                            {
                                this.m_elemIds.Add(ElemId.GetValue(id));
                            }
                        }
                    }
                }
                GC.KeepAlive(this);
                return this.m_elemIds;
            }
        }

        /// <summary>
        /// Collects distinct type ids from the members first, so a type shared by several members
        /// appears once. Ids that do not resolve to an ElementType are dropped. The result follows
        /// HashSet enumeration order, not member order.
        /// </summary>
        public ICollection<ElementType> elementTypes
        {
            get
            {
                if (this.m_elementTypes.Count <= 0)
                {
                    HashSet<ElementId> set = new HashSet<ElementId>();
                    foreach (Element element in this.elements)
                    {
                        if (element == null)
                        {
                            continue;
                        }
                        ElementId typeId = element.GetTypeId();
                        if ((typeId == null) || (typeId == ElementId.InvalidElementId))
                        {
                            continue;
                        }
                        set.Add(typeId);
                    }
                    foreach (ElementId current in set)
                    {
                        ElementType item = this.document.GetElement(current) as ElementType;
                        if (item == null)
                        {
                            continue;
                        }
                        this.m_elementTypes.Add(item);
                    }
                }
                GC.KeepAlive(this);
                return this.m_elementTypes;
            }
        }

        /// <summary>
        /// Counts members per type id; for example, three members of type A and one of type B give
        /// {A: 3, B: 1}. Members without a valid type id are not counted.
        /// </summary>
        public IDictionary<ElementId, int> elementTypeIds
        {
            get
            {
                if (this.m_elementTypeIds.Count <= 0)
                {
                    foreach (Element element in this.elements)
                    {
                        if (element == null)
                        {
                            continue;
                        }
                        ElementId typeId = element.GetTypeId();
                        if ((typeId == null) || (typeId == ElementId.InvalidElementId))
                        {
                            continue;
                        }
                        int num = 0;
                        if (!this.m_elementTypeIds.TryGetValue(typeId, out num))
                        {
                            num = 0;
                        }
                        num++;
                        this.m_elementTypeIds[typeId] = num;
                    }
                }
                GC.KeepAlive(this);
                return this.m_elementTypeIds;
            }
        }

        /// <summary>
        /// Counts members per built-in category, skipping the same elements as
        /// getElementsOfCategory, so the counts can add up to less than the number of elements.
        /// </summary>
        public IDictionary<BuiltInCategory, int> categories
        {
            get
            {
                if (this.m_categories.Count <= 0)
                {
                    foreach (Element element in this.elements)
                    {
                        if (element == null)
                        {
                            continue;
                        }
                        Category familyCategory = element.Category;
                        if (familyCategory == null)
                        {
                            continue;
                        }
                        ElementId id = familyCategory.Id;
                        if ((id == null) || (id == ElementId.InvalidElementId))
                        {
                            continue;
                        }
                        int num = 0;
                        if (!this.m_categories.TryGetValue(ElemId.GetCategoryValue(id), out num))
                        {
                            num = 0;
                        }
                        num++;
                        this.m_categories[ElemId.GetCategoryValue(id)] = num;
                    }
                }
                GC.KeepAlive(this);
                return this.m_categories;
            }
        }

        /// <summary>
        /// Counts members per part class. Every non-null element is counted, with 0 standing for a
        /// missing type or parameter, so the counts add up to the number of non-null elements.
        /// </summary>
        public IDictionary<int, int> partClasses
        {
            get
            {
                if (this.m_partClasses.Count <= 0)
                {
                    foreach (Element element in this.elements)
                    {
                        if (element == null)
                        {
                            continue;
                        }
                        int partClass = this.getPartClass(element);
                        int num = 0;
                        if (!this.m_partClasses.TryGetValue(partClass, out num))
                        {
                            num = 0;
                        }
                        num++;
                        this.m_partClasses[partClass] = num;
                    }
                }
                GC.KeepAlive(this);
                return this.m_partClasses;
            }
        }

        /// <summary>
        /// Puts every cache in its unfilled state: m_id gets the invalid id's value, and each
        /// collection is replaced with a new empty one. Lists already handed to callers keep their
        /// old contents.
        /// </summary>
        protected void resetFields()
        {
            this.m_type = null;
            this.m_category = BuiltInCategory.INVALID;
            this.m_id = ElemId.GetValue(ElementId.InvalidElementId);
            this.m_elems = new List<Element>();
            this.m_elemIds = new List<long>();
            this.m_elementTypes = new List<ElementType>();
            this.m_elementTypeIds = new Dictionary<ElementId, int>();
            this.m_categories = new Dictionary<BuiltInCategory, int>();
            this.m_partClasses = new Dictionary<int, int>();
        }

        /// <summary>
        /// Reads the integer parameter CParamId.RefStruct_iPartClass from the element's type, not
        /// from the element itself. A missing type id, a type that is not an ElementType, or a
        /// failed read all give 0; a null element throws.
        /// </summary>
        protected int getPartClass(Element elem)
        {
            if (elem == null)
            {
                throw new ArgumentException("elem is null");
            }
            ElementId typeId = elem.GetTypeId();
            if ((typeId == null) || (typeId == ElementId.InvalidElementId))
            {
                GC.KeepAlive(this);
                return 0;
            }
            ElementType item = this.document.GetElement(typeId) as ElementType;
            if (item == null)
            {
                GC.KeepAlive(this);
                return 0;
            }
            int num = 0;
            if (!CElementParameters.tryGetValue<int>(item, CParamId.RefStruct_iPartClass, ref num))
            {
                num = 0;
            }
            GC.KeepAlive(this);
            return num;
        }
    }
}
