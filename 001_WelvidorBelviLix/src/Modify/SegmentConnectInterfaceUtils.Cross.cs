using BelviLix.Modify.UI;

namespace Welvidor.BelviLix.Modify
{
    public partial class SegmentConnectInterfaceUtils
    {
        /// <summary>
        /// Joins two segments on one line and two branch segments across it with a cross of the
        /// segments' routing preferences. The main pair comes first, as the callers order them.
        /// The insulation and service type are copied from the segments onto the new fitting, and
        /// the neighbours' insulation is then updated.
        /// </summary>
        private bool ConnectFourSegmentsWithCrossFitting(CRevCurveElement mainSegment1, CRevCurveElement mainSegment2, CRevCurveElement branchSegment1, CRevCurveElement branchSegment2, BelviLixFittings mcFittings)
        {
            // Each segment's end nearest the other segment of its pair is the end to be joined.
            CRevConnector mainCurveConn1 = mainSegment1.endConnectors.nearestConnector(mainSegment2.startPoint);
            CRevConnector mainCurveConn2 = mainSegment2.endConnectors.nearestConnector(mainSegment1.startPoint);
            CRevConnector branchCurveConn1 = branchSegment1.endConnectors.nearestConnector(branchSegment2.startPoint);
            CRevConnector branchCurveConn2 = branchSegment2.endConnectors.nearestConnector(branchSegment1.startPoint);
            CRevProductElement resElem = CRevCurveElement.connectWithXBranch(mainCurveConn1, mainCurveConn2, branchCurveConn1, branchCurveConn2);
            AddInsulationForFitting(resElem, mainSegment1, mainSegment2, branchSegment1, branchSegment2);
            AddInsulationForNeighbourByFitting(resElem);
            AddServiceTypeForCableTrayFitting(resElem, mainSegment1);
            return (resElem != null);
        }

        /// <summary>
        /// Carries the new fitting's insulation on to the fittings and accessories joined to it
        /// that have none; the segments keep their own.
        /// </summary>
        private void AddInsulationForNeighbourByFitting(CRevProductElement fitting)
        {
            if (fitting == null)
                return;

            // The fitting is read again, so the insulation it has just been given is seen.
            CRevDetailedElement insulated = CRevElementFactory.instance.createDetailedElement(fitting.element);
            double thickness = insulated.iThickness;
            if (thickness <= 0.0001)
                return;

            foreach (CRevConnector conn in insulated.endConnectors)
            {
                CRevConnector neighbourConn = conn.neighbour();
                if (neighbourConn == null)
                    continue;

                CRevDetailedElement neighbour = CRevElementFactory.instance.createDetailedElement(neighbourConn.owner);
                if (neighbour == null || neighbour.isCurve() || neighbour.iThickness > 0.0001)
                    continue;

                CRevUtil.insulate(neighbourConn.owner, thickness, insulated.iSerie);
            }
        }
    }
}
