using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Master
{
    /// <summary>
    /// Where a segment runs into a box-shaped family instance.
    /// </summary>
    public static class MEPCurveCollision
    {
        /// <summary>
        /// True when one end of the curve lies inside the box and the other outside. The box is
        /// centred on the instance's bounding box, turned with the instance, and sized by the given
        /// length (along its X), width (Y) and height (Z), in internal units. Gives the end
        /// connector inside the box, and the points where the curve enters the bounding box and the
        /// box itself.
        /// </summary>
        public static bool GetIntersectionToBoxForInstance(FamilyInstance box, double length, double width, double height, MEPCurve curve,
            out Connector connectorCrossingBox, out XYZ intPointFromBoundingBox, out XYZ intPointWithBox)
        {
            connectorCrossingBox = null;
            intPointFromBoundingBox = null;
            intPointWithBox = null;

            BoundingBoxXYZ bb = box.get_BoundingBox(null);
            Curve line = (curve.Location as LocationCurve)?.Curve;
            if (bb == null || line == null)
                return false;

            XYZ center = (bb.Min + bb.Max) / 2.0;
            Transform t = box.GetTransform();
            XYZ[] axes = { t.BasisX.Normalize(), t.BasisY.Normalize(), t.BasisZ.Normalize() };
            double[] halves = { length / 2.0, width / 2.0, height / 2.0 };

            XYZ p0 = line.GetEndPoint(0);
            XYZ p1 = line.GetEndPoint(1);
            bool in0 = IsInside(p0, center, axes, halves);
            bool in1 = IsInside(p1, center, axes, halves);
            if (in0 == in1)
                return false;

            XYZ inner = in0 ? p0 : p1;
            XYZ outer = in0 ? p1 : p0;
            intPointWithBox = Entry(outer, inner, center, axes, halves);
            XYZ[] worldAxes = { XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ };
            double[] bbHalves = { (bb.Max.X - bb.Min.X) / 2.0, (bb.Max.Y - bb.Min.Y) / 2.0, (bb.Max.Z - bb.Min.Z) / 2.0 };
            intPointFromBoundingBox = IsInside(outer, center, worldAxes, bbHalves) ? outer : Entry(outer, inner, center, worldAxes, bbHalves);

            double nearest = double.MaxValue;
            foreach (Connector conn in curve.ConnectorManager.Connectors)
            {
                if (conn.ConnectorType != ConnectorType.End)
                    continue;
                double distance = conn.Origin.DistanceTo(inner);
                if (distance < nearest)
                {
                    nearest = distance;
                    connectorCrossingBox = conn;
                }
            }
            return connectorCrossingBox != null;
        }

        private static bool IsInside(XYZ p, XYZ center, XYZ[] axes, double[] halves)
        {
            XYZ d = p - center;
            for (int i = 0; i < 3; ++i)
            {
                if (Math.Abs(d.DotProduct(axes[i])) > halves[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The point where the way from the outer point to the inner one enters the box.
        /// </summary>
        private static XYZ Entry(XYZ outer, XYZ inner, XYZ center, XYZ[] axes, double[] halves)
        {
            XYZ dir = inner - outer;
            double tEnter = 0.0;
            for (int i = 0; i < 3; ++i)
            {
                double o = (outer - center).DotProduct(axes[i]);
                double v = dir.DotProduct(axes[i]);
                if (Math.Abs(v) < 1e-12)
                    continue;
                double ta = (-halves[i] - o) / v;
                double tb = (halves[i] - o) / v;
                tEnter = Math.Max(tEnter, Math.Min(ta, tb));
            }
            return outer + dir * tEnter;
        }
    }
}
