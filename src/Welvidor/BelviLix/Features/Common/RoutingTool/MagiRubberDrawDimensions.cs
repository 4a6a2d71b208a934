/*
 * Each cursor move deletes the previous dimensions and builds new ones from the segment drawer's
 * start and end. It adds a linear dimension along the segment, and an angular one on an arc at the
 * start point, with radius half the length, from the reference direction to the segment. It reads
 * the segment drawer's state, so it must update after that drawer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// The dimensions shown on the rubber segment: its length, and its angle from the reference
    /// direction (the start's direction); both redrawn as the cursor moves and removed at the
    /// stop.
    /// </summary>
    public class MagiRubberDrawDimensions : MagiRubberDrawBase
    {
        private readonly View m_view;
        private readonly MagiRubberDrawMEPSegment m_segment;
        private readonly XYZ m_referenceDirection;
        /// <summary>
        /// The first DimensionType of any kind in the document, or null when there is none.
        /// </summary>
        private readonly DimensionType m_angularType;

        public MagiRubberDrawDimensions(Document doc, View view, MagiRubberDrawMEPSegment segment, XYZ referenceDirection)
            : base(doc)
        {
            m_view = view;
            m_segment = segment;
            m_referenceDirection = referenceDirection.Normalize();
            m_angularType = new FilteredElementCollector(doc).OfClass(typeof(DimensionType)).Cast<DimensionType>().FirstOrDefault();
        }

        public Dimension LinearDimension { get; private set; }

        public AngularDimension AngularDimension { get; private set; }

        public override void OnRubberUpdatePosition(XYZ mousePos, String suffixText)
        {
            // Clearing first keeps at most one pair of dimensions; the early return below leaves
            // none.
            OnRubberStop();
            Element segment = m_segment.Segment?.ApiElement;
            XYZ start = m_segment.StartPoint;
            XYZ end = m_segment.EndPoint;
            // A segment shorter than 1e-3 internal units gets no dimensions.
            if (segment == null || end == null || start.DistanceTo(end) < 1e-3)
                return;

            ReferenceArray ends = new ReferenceArray();
            // Both ends reference the same segment element.
            ends.Append(new Reference(segment));
            ends.Append(new Reference(segment));
            LinearDimension = RevitDocument.Create.NewDimension(m_view, Line.CreateBound(start, end), ends);

            XYZ direction = (end - start).Normalize();
            double angle = m_referenceDirection.AngleTo(direction);
            XYZ normal = m_referenceDirection.CrossProduct(direction);
            // A direction parallel to the reference gets no angle: both 0 and a turn straight back
            // (π) give a zero cross product.
            if (angle > 1e-6 && normal.GetLength() > 1e-9)
            {
                // y lies in the plane, square to the reference, on the segment's side. With
                // reference X and direction Y, the normal is Z and y = Z×X = Y, so the arc sweeps
                // π/2 from +X to +Y.
                XYZ y = normal.Normalize().CrossProduct(m_referenceDirection);
                Arc arc = Arc.Create(start, start.DistanceTo(end) / 2.0, 0.0, angle, m_referenceDirection, y);
                AngularDimension = AngularDimension.Create(RevitDocument, m_view, arc, new List<Reference> { new Reference(segment), new Reference(segment) }, m_angularType);
            }
        }

        public override void OnRubberStop()
        {
            foreach (Dimension dim in new Dimension[] { LinearDimension, AngularDimension })
            {
                // IsValidObject skips dimensions that are already gone from the document.
                if (dim != null && dim.IsValidObject)
                    RevitDocument.Delete(dim.Id);
            }
            LinearDimension = null;
            AngularDimension = null;
        }
    }
}
