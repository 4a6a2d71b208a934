using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevGeomUtils
    {
        /// <summary>
        /// Default angle tolerance in degrees of the direction tests called without one.
        /// </summary>
        private const double defaultTolerance_deg = 0.001;

        private static double angle_deg(XYZ direction1, XYZ direction2)
        {
            return direction1.AngleTo(direction2) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Parallel in the same or the opposite direction, within the tolerance in degrees.
        /// </summary>
        public static bool isParallel(XYZ direction1, XYZ direction2, double tolerance_deg)
        {
            double angle = angle_deg(direction1, direction2);
            return angle <= tolerance_deg || angle >= 180.0 - tolerance_deg;
        }

        /// <summary>
        /// Pointing the opposite ways, within the tolerance in degrees.
        /// </summary>
        public static bool isOpposite(XYZ direction1, XYZ direction2, double tolerance_deg)
        {
            return angle_deg(direction1, direction2) >= 180.0 - tolerance_deg;
        }

        public static bool isPerpendicular(XYZ direction1, XYZ direction2, double tolerance_deg)
        {
            return Math.Abs(angle_deg(direction1, direction2) - 90.0) <= tolerance_deg;
        }

        public static bool isHorizontal(XYZ direction, double tolerance_deg)
        {
            return isPerpendicular(direction, XYZ.BasisZ, tolerance_deg);
        }

        public static bool isHorizontal(XYZ direction)
        {
            return isHorizontal(direction, defaultTolerance_deg);
        }

        public static bool isVertical(XYZ direction, double tolerance_deg)
        {
            return isParallel(direction, XYZ.BasisZ, tolerance_deg);
        }

        public static bool isVertical(XYZ direction)
        {
            return isVertical(direction, defaultTolerance_deg);
        }

        public static bool isEqual(XYZ vector1, XYZ vector2)
        {
            return vector1.IsAlmostEqualTo(vector2);
        }

        /// <summary>
        /// The point moved the distance (internal units) along the direction.
        /// </summary>
        public static XYZ move(XYZ point, XYZ direction, double distance)
        {
            return point + direction.Normalize() * distance;
        }

        /// <summary>
        /// Whether the point lies on the unbounded line through linePoint along lineDirection,
        /// within the tolerance in millimetres.
        /// </summary>
        public static bool isPointInLine(XYZ linePoint, XYZ lineDirection, XYZ point, double tolerance_mm)
        {
            XYZ direction = lineDirection.Normalize();
            XYZ offset = point - linePoint;
            XYZ perpendicular = offset - direction * offset.DotProduct(direction);
            return UnitUtils.ConvertFromInternalUnits(perpendicular.GetLength(), UnitTypeId.Millimeters) <= tolerance_mm;
        }

        /// <summary>
        /// Where the line, taken as unbounded, meets the plane through planeOrigin with the normal;
        /// null when they are parallel.
        /// </summary>
        public static XYZ getIntersection(XYZ planeOrigin, XYZ planeNormal, Line line)
        {
            XYZ direction = line.Direction;
            double denominator = planeNormal.DotProduct(direction);
            if (Math.Abs(denominator) < 1e-9)
                return null;
            double t = planeNormal.DotProduct(planeOrigin - line.Origin) / denominator;
            return line.Origin + direction * t;
        }

        /// <summary>
        /// The point projected onto the line taken as unbounded; valid tells whether the projection
        /// falls within the bound line.
        /// </summary>
        public static XYZ projectOf(Line line, XYZ point, ref bool valid)
        {
            XYZ start = line.GetEndPoint(0);
            XYZ direction = line.GetEndPoint(1) - start;
            double length = direction.GetLength();
            direction = direction.Normalize();
            double t = (point - start).DotProduct(direction);
            valid = t >= 0.0 && t <= length;
            return start + direction * t;
        }
    }
}
