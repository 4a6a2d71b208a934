using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.POV
{
    /// <summary>
    /// Turns a box, given as a bounding box in its own coordinate system, into a solid in world
    /// coordinates.
    /// </summary>
    static class CBoxSolidMapper
    {
        /// <summary>
        /// The box's bottom rectangle placed by the coordinate system and extruded along its Z
        /// axis by the box height; null for a box without volume.
        /// </summary>
        public static Solid resultFor(BoundingBox box, CCoordinateSystem cs)
        {
            if (box == null || cs == null)
                return null;
            double height = box.MaxZ - box.MinZ;
            if (box.MaxX - box.MinX <= 0 || box.MaxY - box.MinY <= 0 || height <= 0)
                return null;
            Transform toWorld = cs.transformFrom;
            XYZ p0 = toWorld.OfPoint(new XYZ(box.MinX, box.MinY, box.MinZ));
            XYZ p1 = toWorld.OfPoint(new XYZ(box.MaxX, box.MinY, box.MinZ));
            XYZ p2 = toWorld.OfPoint(new XYZ(box.MaxX, box.MaxY, box.MinZ));
            XYZ p3 = toWorld.OfPoint(new XYZ(box.MinX, box.MaxY, box.MinZ));
            CurveLoop loop = CurveLoop.Create(new List<Curve> { Line.CreateBound(p0, p1), Line.CreateBound(p1, p2), Line.CreateBound(p2, p3), Line.CreateBound(p3, p0) });
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, cs.Z, height);
        }
    }
}
