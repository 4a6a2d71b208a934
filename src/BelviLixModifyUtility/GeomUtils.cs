using Welvidor.BelviLix;

namespace BelviLixModifyUtility
{
    /// <summary>
    /// Shape and position tests of the segment-connect tool.
    /// </summary>
    public static class GeomUtils
    {
        public static bool isRectangularCurve(CRevCurveElement curve)
        {
            return curve.isRectangular();
        }

        /// <summary>
        /// True when the second segment's start lies within 1 mm of the line of the first; the
        /// caller has checked that the two run parallel.
        /// </summary>
        public static bool isTwoElementOnLine(CRevCurveElement first, CRevCurveElement second)
        {
            return CRevGeomUtils.isPointInLine(first.startPoint, first.direction, second.startPoint, 1.0);
        }
    }
}
