/*
 * Stores named element groups as XML in the document's data storage, under a key fixed by each
 * subclass, and refreshes stored items from their live Revit elements. readGroups reads and
 * deserializes the XML, or builds an empty set stamped with format "200". It then runs every item
 * through updateChangingDeviceData, which copies the element name, id and family name and calls
 * the getAdditionalElementData hook that subclasses override. saveGroups serializes the set and
 * writes it back under the same key.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevGroupManager
    {
        protected Document m_document;

        /// <summary>
        /// Format version written into a group set created when no stored groups can be read.
        /// </summary>
        private const string currentXMLFormat = "200";

        private string m_storageKey;

        protected string storageKey
        {
            get
            {
                string text = m_storageKey;
                return text;
            }
            set
            {
                m_storageKey = value;
            }
        }

        public CRevGroupManager(Document doc, string storageKey)
        {
            m_document = doc;
            this.storageKey = storageKey;
        }

        public void updateChangingDeviceData(ElementGroupItem dev)
        {
            Element element = null;
            CRevDetailedElement cRevDetailedElement = null;
            // Element is found by the item's UniqueId; if it no longer resolves, the item keeps
            // the values it was stored with.
            element = m_document.GetElement(dev.UniqueId);
            if (element != null && element.IsValidObject && dev != null)
            {
                dev.ElementName = element.Name;
                dev.ElementId = ElemId.GetValue(element.Id);
                getAdditionalElementData(element, dev);
                cRevDetailedElement = CRevElementFactory.instance.createDetailedElement(element);
                // Family name is taken only when the factory gives a valid detailed element backed
                // by a family instance; otherwise the stored FamilyName stays as it was.
                if ((bool)cRevDetailedElement && cRevDetailedElement.isValid && cRevDetailedElement.famInstance != null)
                {
                    dev.FamilyName = cRevDetailedElement.famInstance.Symbol.Family.Name;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Reads the groups stored under the storage key, each item refreshed from its element;
        /// no stored groups give an empty set.
        /// </summary>
        public ElementGroups readGroups()
        {
            string xml = CRevStorageManagerUtils.readXmlData(m_document, storageKey);
            // Missing or empty XML is not parsed at all.
            ElementGroups groups = string.IsNullOrEmpty(xml) ? null : SerializeXmlBase.FromXmlString<ElementGroups>(xml);
            // A failed or null deserialization gets the same empty fallback as missing data.
            if (groups == null)
                groups = new ElementGroups("BelviLix", currentXMLFormat);
            foreach (ElementGroup group in groups.GroupList)
            {
                foreach (ElementGroupItem dev in group.DeviceList)
                    updateChangingDeviceData(dev);
            }
            return groups;
        }

        /// <summary>
        /// Stores the groups under the storage key; needs an open transaction.
        /// </summary>
        public bool saveGroups(ElementGroups groups)
        {
            string xml = null;
            groups.SaveToString(out xml);
            return CRevStorageManagerUtils.saveXmlData(m_document, storageKey, xml);
        }

        /// <summary>
        /// Runs after name and id are refreshed and before the family name is set; the base version
        /// does nothing.
        /// </summary>
        protected virtual void getAdditionalElementData(Element elem, ElementGroupItem dev)
        {
        }
    }
}
