using Autodesk.Revit.DB;
using Welvidor.BelviLix;

namespace BelviLixModifyUtility
{
    /// <summary>
    /// Shape and position tests of the segment-connect tool.
    /// </summary>
    public static class GeomUtils
    {
        /// <summary>
        /// Farthest, in feet (1 mm), that a segment's start may lie from the other's line for the
        /// two to count as on one line.
        /// </summary>
        private const double OnLineTolerance = 1.0 / 304.8;

        public static bool isRectangularCurve(CRevCurveElement curve)
        {
            return curve.isRectangular();
        }

        /// <summary>
        /// True when the second segment's start lies on the line of the first; the caller has
        /// checked that the two run parallel.
        /// </summary>
        public static bool isTwoElementOnLine(CRevCurveElement first, CRevCurveElement second)
        {
            XYZ dir = first.direction.Normalize();
            XYZ offset = second.startPoint - first.startPoint;
            XYZ perpendicular = offset - dir * offset.DotProduct(dir);
            return perpendicular.GetLength() <= OnLineTolerance;
        }
    }
}
