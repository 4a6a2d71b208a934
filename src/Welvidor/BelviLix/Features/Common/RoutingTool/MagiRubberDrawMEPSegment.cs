using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// The segment that follows the cursor while a path is routed: a temporary duct, pipe or
    /// tray of the chosen type from the start point to the cursor, in the size the toolbar
    /// shows; removed when the rubber band stops.
    /// </summary>
    public class MagiRubberDrawMEPSegment : MagiRubberDrawBase
    {
        private readonly Element m_curveType;
        private readonly ElementId m_levelId;
        private readonly ElementId m_systemTypeId;
        private readonly Func<DimensionData> m_size;
        private CRevCurveElement m_segment;

        public MagiRubberDrawMEPSegment(Document doc, Element curveType, ElementId levelId, ElementId systemTypeId, XYZ startPoint, Func<DimensionData> size)
            : base(doc)
        {
            m_curveType = curveType;
            m_levelId = levelId;
            m_systemTypeId = systemTypeId;
            m_size = size;
            StartPoint = startPoint;
        }

        public XYZ StartPoint { get; }

        public XYZ EndPoint { get; private set; }

        /// <summary>The temporary segment, null until the cursor has left the start point.</summary>
        public CRevCurveElement Segment => m_segment;

        public override void OnRubberUpdatePosition(XYZ mousePos, String suffixText)
        {
            if (mousePos == null || mousePos.DistanceTo(StartPoint) < 1e-3)
                return;
            EndPoint = mousePos;
            if (m_segment == null || !m_segment.isValid)
            {
                m_segment = CRevCurveElement.createNewCurve(m_curveType, m_levelId, m_systemTypeId, StartPoint, EndPoint);
            }
            else if (m_segment.ApiElement.Location is LocationCurve location)
            {
                location.Curve = Line.CreateBound(StartPoint, EndPoint);
            }
            DimensionData size = m_size?.Invoke();
            if (m_segment != null && size != null && !size.IsZero)
            {
                if (size.IsRound())
                {
                    m_segment.diameter_mm = size.Diameter;
                }
                else
                {
                    m_segment.width_mm = size.Width;
                    m_segment.height_mm = size.Height;
                }
            }
        }

        public override void OnRubberStop()
        {
            if (m_segment != null && m_segment.isValid)
                RevitDocument.Delete(m_segment.ApiElement.Id);
            m_segment = null;
        }
    }
}
