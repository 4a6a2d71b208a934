/*
 * Indexes the document's non-type elements by IFC GUID once, so each lookup is a dictionary read.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.RevitIFCProperties.Interop
{
    /// <summary>
    /// The document's model elements by their IFC GUID, built once when created.
    /// </summary>
    public class ElementIfcGuidMap
    {
        private readonly Dictionary<string, Element> m_elements = new Dictionary<string, Element>();

        public ElementIfcGuidMap(Document doc)
        {
            foreach (Element element in new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements())
            {
                // Elements that give the same GUID overwrite each other, leaving the last one
                // collected.
                m_elements[CRevIfcGuid.toIfcGuid(element)] = element;
            }
        }

        public Element GetElement(string ifcGuid)
        {
            Element element;
            // A null or unknown GUID gives null.
            return ifcGuid != null && m_elements.TryGetValue(ifcGuid, out element) ? element : null;
        }

        public ElementId GetElementId(string ifcGuid)
        {
            return GetElement(ifcGuid)?.Id;
        }
    }
}
