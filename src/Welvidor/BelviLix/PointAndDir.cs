using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A picked point and the unit direction picked from it.
    /// </summary>
    public class PointAndDir
    {
        public PointAndDir(XYZ point, XYZ direction)
        {
            this.point = point;
            this.direction = direction;
        }

        public XYZ point { get; }

        public XYZ direction { get; }
    }
}
