using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection
    {
        /// <summary>
        /// The connector nearest to the point picked on an element (through the filter unless all
        /// elements are allowed); null when the pick is cancelled.
        /// </summary>
        public CRevConnector selectConnector(bool allElements, ref Reference selectedReference)
        {
            XYZ targetPt = null;
            Element elem = selectElementSmart(ref targetPt, ref selectedReference, ObjectType.PointOnElement, allElements, null);
            if (elem == null || targetPt == null)
            {
                return null;
            }
            return CRevElementFactory.instance.createDetailedElement(elem).connectors.nearestConnector(targetPt);
        }

        /// <summary>
        /// The element of the categories whose box holds the point, nearest by its box centre,
        /// searched in the active view or in the whole document.
        /// </summary>
        public bool searchNearbyElement(XYZ searchPt, List<BuiltInCategory> categoryList, bool activeViewOnly, ref Element selElem)
        {
            Document doc = m_uiDocument.Document;
            View view = doc.ActiveView;
            FilteredElementCollector collector = activeViewOnly && view != null
                ? new FilteredElementCollector(doc, view.Id)
                : new FilteredElementCollector(doc);
            collector.WhereElementIsNotElementType().WherePasses(new ElementMulticategoryFilter(categoryList));
            double best = double.MaxValue;
            selElem = null;
            foreach (Element elem in collector)
            {
                BoundingBoxXYZ box = elem.get_BoundingBox(view);
                if (box == null || !new Outline(box.Min, box.Max).Contains(searchPt, CRevSwbSchematicRow.symbolAreaTolerance))
                {
                    continue;
                }
                double dist = searchPt.DistanceTo((box.Min + box.Max) / 2.0);
                if (dist < best)
                {
                    best = dist;
                    selElem = elem;
                }
            }
            return selElem != null;
        }
    }
}
