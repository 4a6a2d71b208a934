using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElementIter
    {
        /// <summary>
        /// Elements of the categories visible in the active view whose location (point, or nearest
        /// point of the location curve) lies within searchradius (internal units) of searchPoint.
        /// </summary>
        public static List<Element> elementsInViewSearchCircle(Document document, XYZ searchPoint, double searchradius, List<BuiltInCategory> categories)
        {
            List<Element> found = new List<Element>();
            if (document.ActiveView == null || categories == null || categories.Count == 0)
                return found;
            FilteredElementCollector collector = new FilteredElementCollector(document, document.ActiveView.Id);
            collector.WherePasses(new ElementMulticategoryFilter(categories)).WhereElementIsNotElementType();
            foreach (Element e in collector.ToElements())
            {
                XYZ nearest = null;
                if (e.Location is LocationPoint lp)
                    nearest = lp.Point;
                else if (e.Location is LocationCurve lc && lc.Curve != null)
                    nearest = lc.Curve.Project(searchPoint)?.XYZPoint;
                if (nearest != null && nearest.DistanceTo(searchPoint) <= searchradius)
                    found.Add(e);
            }
            return found;
        }
    }
}
