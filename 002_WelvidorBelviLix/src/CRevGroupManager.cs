using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Base for managers of stored element groups under a storage key; subclasses add type-specific
    /// data.
    /// </summary>
    public class CRevGroupManager
    {
        protected Document m_document;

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

        /// <summary>
        /// Refreshes a stored item's name, id and family from the live element; items whose element
        /// is missing or invalid are left unchanged.
        /// </summary>
        public void updateChangingDeviceData(ElementGroupItem dev)
        {
            Element element = null;
            CRevDetailedElement cRevDetailedElement = null;
            // dev is dereferenced here, before the null check below runs.
            element = m_document.GetElement(dev.UniqueId);
            if (element != null && element.IsValidObject && dev != null)
            {
                dev.ElementName = element.Name;
                dev.ElementId = ElemId.GetValue(element.Id);
                getAdditionalElementData(element, dev);
                cRevDetailedElement = CRevElementFactory.instance.createDetailedElement(element);
                // The family name is set only when the element resolves to a valid family
                // instance; otherwise it keeps its earlier value.
                if ((bool)cRevDetailedElement && cRevDetailedElement.isValid && cRevDetailedElement.famInstance != null)
                {
                    dev.FamilyName = cRevDetailedElement.famInstance.Symbol.Family.Name;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Hook for subclasses; the base class adds nothing.
        /// </summary>
        protected virtual void getAdditionalElementData(Element elem, ElementGroupItem dev)
        {
        }
    }
}
