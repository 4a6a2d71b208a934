using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevWireRoute
    {
        /// <summary>
        /// Where the element is installed, the point its wires are drawn from: its location point,
        /// the middle of its location curve, or else the middle of its box in the view.
        /// </summary>
        public static XYZ getInstallationPoint(CRevElement element, View view)
        {
            Element elem = element.element;
            LocationPoint point = elem.Location as LocationPoint;
            if (point != null)
                return point.Point;
            LocationCurve curve = elem.Location as LocationCurve;
            if (curve != null)
                return curve.Curve.Evaluate(0.5, true);
            BoundingBoxXYZ box = elem.get_BoundingBox(view);
            return box == null ? XYZ.Zero : (box.Min + box.Max) / 2.0;
        }
    }
}
