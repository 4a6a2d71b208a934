using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CGuidedLineElement
    {
        /// <summary>
        /// Places the element against the guide line: its location (point, or middle of its
        /// curve), the foot of the perpendicular on the line, how far along the line that foot
        /// lies from the line's start, how far the element is from the line, and its height.
        /// </summary>
        public CGuidedLineElement(Curve line, CRevElement elem)
        {
            m_element = elem;
            Location loc = elem?.element?.Location;
            if (loc is LocationPoint locPoint)
                m_location = locPoint.Point;
            else if (loc is LocationCurve locCurve && locCurve.Curve != null)
                m_location = locCurve.Curve.Evaluate(0.5, true);
            if (m_location == null || line == null)
                return;

            XYZ start = line.GetEndPoint(0);
            XYZ dir = (line.GetEndPoint(1) - start).Normalize();
            m_projectionOnLine = (m_location - start).DotProduct(dir);
            m_projectionPoint = start + dir * m_projectionOnLine;
            m_distance = m_location.DistanceTo(m_projectionPoint);
            m_zPoint = m_location.Z;
        }
    }
}
