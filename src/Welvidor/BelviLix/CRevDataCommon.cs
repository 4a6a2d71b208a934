/*
 * Declares class-only attributes that tag a class with settings such as save and undo needs, view
 * requirements, and the categories, content ids or property arrays it works with. Each attribute
 * only stores its constructor arguments in a public read-write property, so any effect comes from
 * the code that reads the attributes. The multi-value attributes collect fixed-arity constructor
 * arguments into a new list in argument order and keep duplicates. The single-argument content-id
 * constructor is the one place where an argument is expanded: AllDataNeeded becomes a whole list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{

    /// <summary>
    /// Use property array id to identify which property array's tho get
    /// </summary>
    /// 
    #region Attributes
    [AttributeUsage(AttributeTargets.Class)]
    public class ARevDatasetSaveDemandAttribute : Attribute
    {
        /// <summary>
        /// Whether the tagged class needs its dataset saved; it is paired with m_undoTextId, which
        /// is kept as a string whichever constructor is used.
        /// </summary>
        bool m_datasetSaveNeeded;
        string m_undoTextId;
        public ARevDatasetSaveDemandAttribute([MarshalAs(UnmanagedType.U1)] bool saveRequired, int undoTxtId)
        {
            // The numeric id is stored in its decimal form, e.g. 1234 becomes "1234", so both
            // constructors leave the same string shape in undoTextId.
            datasetSaveNeeded = saveRequired; undoTextId = undoTxtId.ToString();
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The string overload stores the id exactly as given, including null.
        /// </summary>
        public ARevDatasetSaveDemandAttribute([MarshalAs(UnmanagedType.U1)] bool saveRequired, string undoTxtId) { datasetSaveNeeded = saveRequired; undoTextId = undoTxtId; }

        /// <summary>
        /// MarshalAs U1 marks the bool for one-byte marshalling. Every bool property and bool
        /// constructor parameter in this file carries the same marking.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool datasetSaveNeeded { get { return m_datasetSaveNeeded; } [param: MarshalAs(UnmanagedType.U1)] set { m_datasetSaveNeeded = value; } }
        public string undoTextId { get { return m_undoTextId; } set { m_undoTextId = value; } }
    }



    /// <summary>
    /// Stores a single flag saying whether choosing a content folder is allowed for the tagged
    /// class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ARevContentFolderSelectionAttribute : Attribute
    {
        bool m_selectionAllowed;
        public ARevContentFolderSelectionAttribute([MarshalAs(UnmanagedType.U1)] bool aSelectionAllowed)
        {
            selectionAllowed = aSelectionAllowed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool selectionAllowed { get { return m_selectionAllowed; } [param: MarshalAs(UnmanagedType.U1)] set { m_selectionAllowed = value; } }
    }

    /// <summary>
    /// Stores a single flag saying whether view checking is to be skipped for the tagged class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ARevIgnoreViewCheckingAttribute : Attribute
    {
        bool m_ignoreViewChecking;
        public ARevIgnoreViewCheckingAttribute([MarshalAs(UnmanagedType.U1)] bool aIgnoreViewChecking)
        {
            ignoreViewChecking = aIgnoreViewChecking;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ignoreViewChecking { get { return m_ignoreViewChecking; } [param: MarshalAs(UnmanagedType.U1)] set { m_ignoreViewChecking = value; } }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ARevValidViewTypeAttribute : Attribute
    {
        Autodesk.Revit.DB.ViewType[] m_viewTypes;
        /// <summary>
        /// Because of params, the attribute can list any number of view types; when none are given,
        /// viewTypes holds an empty array rather than null.
        /// </summary>
        public ARevValidViewTypeAttribute(params Autodesk.Revit.DB.ViewType[] validViewTypes)
        {
            viewTypes = validViewTypes;
        }

        public Autodesk.Revit.DB.ViewType[] viewTypes { get { return m_viewTypes; } set { m_viewTypes = value; } }
    }

    /// <summary>
    /// Stores a single flag saying whether the tagged class needs a work plane in the view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ARevViewWorkPlaneAttribute : Attribute
    {
        bool m_workPlaneNeeded;
        public ARevViewWorkPlaneAttribute([MarshalAs(UnmanagedType.U1)] bool aWorkPlaneNeeded)
        {
            workPlaneNeeded = aWorkPlaneNeeded;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool workPlaneNeeded { get { return m_workPlaneNeeded; } [param: MarshalAs(UnmanagedType.U1)] set { m_workPlaneNeeded = value; } }
    }
    /// <summary>
    /// Stores a single flag saying whether the tagged class needs a locked 3D view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ARevViewLocked3DAttribute : Attribute
    {
        bool m_locked3DViewNeeded;
        public ARevViewLocked3DAttribute([MarshalAs(UnmanagedType.U1)] bool aLocked3DViewNeeded)
        {
            locked3DViewNeeded = aLocked3DViewNeeded;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool locked3DViewNeeded { get { return m_locked3DViewNeeded; } [param: MarshalAs(UnmanagedType.U1)] set { m_locked3DViewNeeded = value; } }
    }

    /// <summary>
    /// Stores a bare int id; nothing here limits its range.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ARevIncompleteCommandAttribute : Attribute
    {
        int m_id;
        public ARevIncompleteCommandAttribute(int id) { this.id = id; }
        public int id { get { return m_id; } set { m_id = value; } }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ARevVirtualDbCategoriesAttribute : Attribute
    {

        /// <summary>
        /// Categories in the order the constructor received them, or in the order modelCategories
        /// returned them.
        /// </summary>
        List<Autodesk.Revit.DB.BuiltInCategory> m_categories;

        /// <summary>
        /// The int is cast straight to ViewDiscipline. The categories that modelCategories returns
        /// for it are copied into a fresh list, so later edits to categories leave that result
        /// untouched.
        /// </summary>
        public ARevVirtualDbCategoriesAttribute(int disciplineBitMask)
        {
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = null;
            builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>();
            builtInCategories.AddRange(CRevCategory.modelCategories((Autodesk.Revit.DB.ViewDiscipline)disciplineBitMask));
            categories = builtInCategories;
        }

        /// <summary>
        /// The fixed-arity overloads (one to four categories, or eight) append their arguments in
        /// order. Repeated categories are kept, so the list may hold duplicates.
        /// </summary>
        public ARevVirtualDbCategoriesAttribute(Autodesk.Revit.DB.BuiltInCategory cat1, Autodesk.Revit.DB.BuiltInCategory cat2, Autodesk.Revit.DB.BuiltInCategory cat3, Autodesk.Revit.DB.BuiltInCategory cat4, Autodesk.Revit.DB.BuiltInCategory cat5, Autodesk.Revit.DB.BuiltInCategory cat6, Autodesk.Revit.DB.BuiltInCategory cat7, Autodesk.Revit.DB.BuiltInCategory cat8)
        {
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = null;
            builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>();
            builtInCategories.Add(cat1);
            builtInCategories.Add(cat2);
            builtInCategories.Add(cat3);
            builtInCategories.Add(cat4);
            builtInCategories.Add(cat5);
            builtInCategories.Add(cat6);
            builtInCategories.Add(cat7);
            builtInCategories.Add(cat8);
            categories = builtInCategories;
        }

        public ARevVirtualDbCategoriesAttribute(Autodesk.Revit.DB.BuiltInCategory cat1, Autodesk.Revit.DB.BuiltInCategory cat2, Autodesk.Revit.DB.BuiltInCategory cat3, Autodesk.Revit.DB.BuiltInCategory cat4)
        {
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = null;
            builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>();
            builtInCategories.Add(cat1);
            builtInCategories.Add(cat2);
            builtInCategories.Add(cat3);
            builtInCategories.Add(cat4);
            categories = builtInCategories;
        }
        public ARevVirtualDbCategoriesAttribute(Autodesk.Revit.DB.BuiltInCategory cat1, Autodesk.Revit.DB.BuiltInCategory cat2, Autodesk.Revit.DB.BuiltInCategory cat3)
        {
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = null;
            builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>();
            builtInCategories.Add(cat1);
            builtInCategories.Add(cat2);
            builtInCategories.Add(cat3);
            categories = builtInCategories;
        }
        public ARevVirtualDbCategoriesAttribute(Autodesk.Revit.DB.BuiltInCategory cat1, Autodesk.Revit.DB.BuiltInCategory cat2)
        {
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = null;
            builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>();
            builtInCategories.Add(cat1);
            builtInCategories.Add(cat2);
            categories = builtInCategories;
        }
        public ARevVirtualDbCategoriesAttribute(Autodesk.Revit.DB.BuiltInCategory cat)
        {
            List<Autodesk.Revit.DB.BuiltInCategory> builtInCategories = null;
            builtInCategories = new List<Autodesk.Revit.DB.BuiltInCategory>();
            builtInCategories.Add(cat);
            categories = builtInCategories;
        }

        public List<Autodesk.Revit.DB.BuiltInCategory> categories { get { return m_categories; } set { m_categories = value; } }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ARevVirtualDbContentIdAttribute : Attribute
    {

        /// <summary>
        /// Content ids in argument order, or the full set from getAllIds when AllDataNeeded was
        /// passed alone.
        /// </summary>
        List<VirtualDataContentId> m_virtualDataContentIds;

        /// <summary>
        /// The multi-id overloads store ids as given; an AllDataNeeded passed here is kept as it is
        /// and not expanded.
        /// </summary>
        public ARevVirtualDbContentIdAttribute(VirtualDataContentId contentId1, VirtualDataContentId contentId2, VirtualDataContentId contentId3, VirtualDataContentId contentId4)
        {
            List<VirtualDataContentId> virtualDataContentIds = null;
            virtualDataContentIds = new List<VirtualDataContentId>();
            virtualDataContentIds.Add(contentId1);
            virtualDataContentIds.Add(contentId2);
            virtualDataContentIds.Add(contentId3);
            virtualDataContentIds.Add(contentId4);
            this.virtualDataContentIds = virtualDataContentIds;
        }

        public ARevVirtualDbContentIdAttribute(VirtualDataContentId contentId1, VirtualDataContentId contentId2, VirtualDataContentId contentId3)
        {
            List<VirtualDataContentId> virtualDataContentIds = null;
            virtualDataContentIds = new List<VirtualDataContentId>();
            virtualDataContentIds.Add(contentId1);
            virtualDataContentIds.Add(contentId2);
            virtualDataContentIds.Add(contentId3);
            this.virtualDataContentIds = virtualDataContentIds;
        }
        public ARevVirtualDbContentIdAttribute(VirtualDataContentId contentId1, VirtualDataContentId contentId2)
        {
            List<VirtualDataContentId> virtualDataContentIds = null;
            virtualDataContentIds = new List<VirtualDataContentId>();
            virtualDataContentIds.Add(contentId1);
            virtualDataContentIds.Add(contentId2);
            this.virtualDataContentIds = virtualDataContentIds;
        }
        public ARevVirtualDbContentIdAttribute(VirtualDataContentId contentId)
        {
            List<VirtualDataContentId> virtualDataContentIds = null;
            virtualDataContentIds = new List<VirtualDataContentId>();
            // A lone AllDataNeeded is replaced by the eight ids from getAllIds and is not itself
            // in the list, e.g. the list runs from PipeBalancingMethod to FluidType.
            if (contentId == VirtualDataContentId.AllDataNeeded)
            {
                virtualDataContentIds = getAllIds();
            }
            else
            {
                virtualDataContentIds.Add(contentId);
            }
            this.virtualDataContentIds = virtualDataContentIds;
        }

        /// <summary>
        /// Builds a new list on every call, so a caller can change the result without affecting any
        /// attribute. The order written here is the order that consumers see.
        /// </summary>
        static public List<VirtualDataContentId> getAllIds()
        {
            List<VirtualDataContentId> virtualDataContentIds = null;
            virtualDataContentIds = new List<VirtualDataContentId>();
            virtualDataContentIds.Add(VirtualDataContentId.PipeBalancingMethod);
            virtualDataContentIds.Add(VirtualDataContentId.VentBalancingMethod);
            virtualDataContentIds.Add(VirtualDataContentId.PipeSizingMethod);
            virtualDataContentIds.Add(VirtualDataContentId.VentSizingMethod);
            virtualDataContentIds.Add(VirtualDataContentId.GasDiversity);
            virtualDataContentIds.Add(VirtualDataContentId.GasType);
            virtualDataContentIds.Add(VirtualDataContentId.ObjectStatus);
            virtualDataContentIds.Add(VirtualDataContentId.FluidType);
            return virtualDataContentIds;
        }

        public List<VirtualDataContentId> virtualDataContentIds { get { return m_virtualDataContentIds; } set { m_virtualDataContentIds = value; } }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ARevPropertyArrayAttribute : Attribute
    {

        List<PropertyArrayId> m_proptertyArrayIds;

        /// <summary>
        /// Accepts one or two property array ids and stores them in argument order in
        /// propertyArrayIds.
        /// </summary>
        public ARevPropertyArrayAttribute(PropertyArrayId id1, PropertyArrayId id2)
        {
            List<PropertyArrayId> propertArrayIds = null;
            propertArrayIds = new List<PropertyArrayId>();
            propertArrayIds.Add(id1);
            propertArrayIds.Add(id2);
            propertyArrayIds = propertArrayIds;
        }
        public ARevPropertyArrayAttribute(PropertyArrayId id1)
        {
            List<PropertyArrayId> propertArrayIds = null;
            propertArrayIds = new List<PropertyArrayId>();
            propertArrayIds.Add(id1);
            propertyArrayIds = propertArrayIds;
        }

        public List<PropertyArrayId> propertyArrayIds { get { return m_proptertyArrayIds; } set { m_proptertyArrayIds = value; } }
    }
    #endregion
}
