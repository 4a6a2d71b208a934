using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        private const double ConnectionTolerance = 0.01;

        /// <summary>
        /// How two curves meet: at their ends (Union in line, else Elbow), with an end of one on
        /// the other (Tee or a tap, as the main curve's type prefers: TapPerpendicular at a right
        /// angle, else TapAdjustable), or crossing each other (Cross); Undefined when they do not
        /// meet. firstCurve is the main (or first) curve, secondCurve the other one.
        /// </summary>
        public static PartType connectionType(CRevCurveElement curve1, CRevCurveElement curve2, ref CRevCurveElement firstCurve, ref CRevCurveElement secondCurve)
        {
            Curve c1 = (curve1.element.Location as LocationCurve)?.Curve;
            Curve c2 = (curve2.element.Location as LocationCurve)?.Curve;
            if (c1 == null || c2 == null)
                return PartType.Undefined;
            firstCurve = curve1;
            secondCurve = curve2;
            XYZ dir1 = (c1.GetEndPoint(1) - c1.GetEndPoint(0)).Normalize();
            XYZ dir2 = (c2.GetEndPoint(1) - c2.GetEndPoint(0)).Normalize();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (c1.GetEndPoint(i).DistanceTo(c2.GetEndPoint(j)) < ConnectionTolerance)
                        return dir1.CrossProduct(dir2).GetLength() < 1e-6 ? PartType.Union : PartType.Elbow;
                }
            }
            bool end2OnCurve1 = c1.Distance(c2.GetEndPoint(0)) < ConnectionTolerance || c1.Distance(c2.GetEndPoint(1)) < ConnectionTolerance;
            bool end1OnCurve2 = c2.Distance(c1.GetEndPoint(0)) < ConnectionTolerance || c2.Distance(c1.GetEndPoint(1)) < ConnectionTolerance;
            if (end1OnCurve2 && !end2OnCurve1)
            {
                firstCurve = curve2;
                secondCurve = curve1;
            }
            if (end1OnCurve2 || end2OnCurve1)
            {
                if (firstCurve.curveType != null && firstCurve.curveType.junctionType == PreferredJunctionType.Tee)
                    return PartType.Tee;
                return System.Math.Abs(dir1.DotProduct(dir2)) < 1e-6 ? PartType.TapPerpendicular : PartType.TapAdjustable;
            }
            if (c1.Intersect(c2) == SetComparisonResult.Overlap)
                return PartType.Cross;
            return PartType.Undefined;
        }
    }
}
