/*
 * Wraps the IsParallelTo direction test and passes the tolerance through unchanged.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix
{
    public partial class CRevGeomUtils
    {
        public static bool areParallel(XYZ direction1, XYZ direction2, double tolerance)
        {
            bool result = direction1.IsParallelTo(direction2, tolerance);
            return result;
        }
    }
}
