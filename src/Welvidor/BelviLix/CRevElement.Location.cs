using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// The element's location: its point, or the start of its location curve; null for an
        /// element without either.
        /// </summary>
        public XYZ locationPoint
        {
            get
            {
                Location location = ApiElement?.Location;
                if (location is LocationPoint locationPoint)
                {
                    return locationPoint.Point;
                }
                if (location is LocationCurve locationCurve)
                {
                    return locationCurve.Curve.GetEndPoint(0);
                }
                return null;
            }
        }
    }
}
