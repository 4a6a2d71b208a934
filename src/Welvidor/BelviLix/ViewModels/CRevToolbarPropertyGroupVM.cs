/*
 * Wraps one product property group for the toolbar and holds one simple property item per property
 * in that group. The public constructor builds the items from the group, and each item is tagged
 * with the group's name. initProperties re-initialises only the items whose property prefers a
 * default value. propertyByname finds an item by name. The group-kind flags and
 * setCalculatedValues do nothing at this level and are virtual.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    class CRevToolbarPropertyGroupVM : SimpleItemVM
    {
        /// <summary>
        /// Filled only by the public constructor. The protected constructor leaves it null, and
        /// initProperties and propertyByname then behave as if the group were empty.
        /// </summary>
        protected List<CRevToolbarSimplePropertyItemVM> m_items;

        protected CRevToolbarPropertyGroupVM()
        {
        }

        public CRevToolbarPropertyGroupVM
            (
                Document doc,
                CRevProductPropertyGroup group
            )
        {
            CRevToolbarSimplePropertyItemVM item = null;
            m_items = new List<CRevToolbarSimplePropertyItemVM>();
            name = group.name;

            // Items keep the order of group.properties, so lookups and display follow the product
            // group's order.
            foreach (CRevProductPropertyBase qpdProp in group.properties)
            {
                item = new CRevToolbarSimplePropertyItemVM(doc, qpdProp);
                item.groupName = group.name;
                m_items.Add(item);
            }
        }

        /// <summary>
        /// All five group-kind flags are virtual and return false here; a derived group can
        /// override one to report its kind.
        /// </summary>
        public virtual bool isConnectionGroup
        {
            get
            {
                return false;
            }
        }

        public virtual bool isSprinklerGroup
        {
            get
            {
                return false;
            }
        }

        public virtual bool isZoneValveGroup
        {
            get
            {
                return false;
            }
        }

        public virtual bool isPressureMeasurerGroup
        {
            get
            {
                return false;
            }
        }

        public virtual bool isManifoldGroup
        {
            get
            {
                return false;
            }
        }

        public virtual string name
        {
            // The name is kept in the base class's keyed property store under "name", not in a
            // field of this class.
            get { return base.PropertyValue<string>("name"); }
            set { base.SetPropertyValue<string>("name", value); }
        }

        public List<CRevToolbarSimplePropertyItemVM> items
        {
            get { return m_items; }
        }

        public void initProperties(Document doc)
        {
            CRevToolbarSimplePropertyItemVM item = null;
            if (m_items == null)
            {
                return;
            }

            foreach (CRevToolbarSimplePropertyItemVM impl in m_items)
            {
                item = impl;
                if (item != null)
                {
                    if (item.property != null)
                    {
                        // Properties that prefer neither a plain default nor a merged default keep
                        // their current values. For the rest, the property is initialised first
                        // and then the item is initialised against the document.
                        if (item.property.defaultValuePreferred || item.property.defaultValuePreferredWithMerge)
                        {
                            item.property.init();
                            item.init(doc);
                        }
                    }
                }
            }
        }

        public CRevToolbarSimplePropertyItemVM propertyByname(string name)
        {
            CRevToolbarSimplePropertyItemVM item = null;
            if (items == null)
            {
                return null;
            }
            foreach (CRevToolbarSimplePropertyItemVM item2 in items)
            {
                item = item2;
                // string.Equals compares ordinally and case-sensitively and accepts null, so a
                // null name matches an item whose name is null. When names repeat, the earliest
                // item in the list is returned.
                if (string.Equals(name, item.name))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// An empty hook; a plain group derives no values from a changed item.
        /// </summary>
        public virtual void setCalculatedValues(CRevToolbarSimplePropertyItemVM propItem)
        {
        }
    }
}
