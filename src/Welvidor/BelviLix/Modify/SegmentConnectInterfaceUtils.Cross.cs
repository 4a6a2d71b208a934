using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BelviLix.Modify.UI;
using BelviLixPluginsInteraction;

namespace Welvidor.BelviLix.Modify
{
    public partial class SegmentConnectInterfaceUtils
    {
        /// <summary>
        /// Joins two coplanar segments that meet at a corner with an elbow of their routing
        /// preferences; only the first two elements are used. The insulation and service type are
        /// copied from the segments onto the elbow, and the neighbours' insulation is then updated.
        /// </summary>
        public Welvidor.BelviLix.Common.ConnectState connectStyleTwoCoplaneIntersection(List<Autodesk.Revit.DB.Element> mainSegments, BelviLixFittings mcFittings)
        {
            Welvidor.BelviLix.Common.ConnectState res = Welvidor.BelviLix.Common.ConnectState.UnkownError;
            var connectTrans = new Transaction(getCurDoc());
            if (connectTrans.Start("Connect") == TransactionStatus.Started)
            {
                if (m_ignoreErrorWaring)
                {
                    RevitTransactionInteraction.SetErrorFailureHandling(connectTrans);
                }
                try
                {
                    var firstSegmentElement = new CRevCurveElement(mainSegments[0]);
                    var secondSegmentElement = new CRevCurveElement(mainSegments[1]);
                    CRevProductElement resElem = firstSegmentElement.connectWithElbow(secondSegmentElement);
                    AddInsulationForFitting(resElem, firstSegmentElement, secondSegmentElement, null, null);
                    AddInsulationForNeighbourByFitting(resElem);
                    AddServiceTypeForCableTrayFitting(resElem, firstSegmentElement);
                    if (resElem != null)
                    {
                        if (connectTrans.Commit() == TransactionStatus.Committed)
                        {
                            return Welvidor.BelviLix.Common.ConnectState.Successful;
                        }
                        res = Welvidor.BelviLix.Common.ConnectState.RevitCommitError;
                    }

                    // As for the other styles, a segment type without an active elbow for its size
                    // is reported as NoFittinginProject.
                    if ((firstSegmentElement.isValid &&
                        firstSegmentElement.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows, firstSegmentElement.dimensions) == null)
                        ||
                        (secondSegmentElement.isValid &&
                        secondSegmentElement.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows, secondSegmentElement.dimensions) == null))
                    {
                        res = Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                    }

                    if (connectTrans.GetStatus() == TransactionStatus.Started)
                    {
                        connectTrans.RollBack();
                    }
                }
                catch (System.Exception)
                {
                    if (connectTrans.GetStatus() == TransactionStatus.Started)
                    {
                        connectTrans.RollBack();
                    }
                    return Welvidor.BelviLix.Common.ConnectState.UnkownError;
                }
            }

            GC.KeepAlive(this);
            return res;
        }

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
