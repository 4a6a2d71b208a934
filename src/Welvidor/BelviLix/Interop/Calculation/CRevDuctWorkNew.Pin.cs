using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctWorkNew
    {
        /// <summary>
        /// Pins the network's elements in the document that are not pinned yet, so that resizing
        /// one part does not move the others; they are kept in pinnedElements.
        /// </summary>
        public void pinElements(Document doc)
        {
            if (m_pinnedElements == null)
            {
                m_pinnedElements = new List<CRevDetailedElement>();
            }
            foreach (CRevDetailedElement elem in revElements)
            {
                if (elem.isValid && elem.OwnerDocument.Equals(doc) && !elem.element.Pinned)
                {
                    elem.element.Pinned = true;
                    m_pinnedElements.Add(elem);
                }
            }
        }

        /// <summary>
        /// Unpins, in a transaction of its own, the elements pinElements pinned in the document.
        /// </summary>
        public void unPinElements(Document doc)
        {
            if (m_pinnedElements == null)
            {
                return;
            }
            List<CRevDetailedElement> pinned = m_pinnedElements.Where(elem => elem.OwnerDocument.Equals(doc)).ToList();
            if (pinned.Count == 0)
            {
                return;
            }
            using (Transaction tr = new Transaction(doc, "Unpin"))
            {
                tr.Start();
                foreach (CRevDetailedElement elem in pinned)
                {
                    if (elem.isValid)
                    {
                        elem.element.Pinned = false;
                    }
                    m_pinnedElements.Remove(elem);
                }
                tr.Commit();
            }
        }
    }
}
