using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BelviLix.Modify.UI;
using BelviLixModifyUtility;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix.Modify
{
    public partial class SegmentConnectInterfaceUtils
    {
        /// <summary>
        /// Joins two parallel segments beside each other with an offset: a new piece of the first
        /// segment's type leaves the first segment at the chosen angle and meets the second, which
        /// is lengthened back to it, with an elbow at each end. The angles are tried in their
        /// order (all of them when tryOtherAngles, else the first).
        /// </summary>
        public ConnectState connectStyleTwoParallelNotConcentric(List<Autodesk.Revit.DB.Element> mainSegments, List<double> angleOptions, BelviLixFittings mcFittings, bool tryOtherAngles)
        {
            return tryAngles(angleOptions, tryOtherAngles, angle => runConnect(RoutingPreferenceRuleGroupType.Elbows, mainSegments,
                curves => offsetJoin(curves[0], curves[1], angle)));
        }

        /// <summary>
        /// Joins the two segments of each group, the groups lying in different planes: segments
        /// on one line are joined (or get a transition), segments beside each other an offset at
        /// the angle; the angles are tried in their order, both groups in one transaction.
        /// </summary>
        private ConnectState connectTwoParalleGroupSegment(List<CRevCurveElement> firstGroupSegment, List<CRevCurveElement> secondGroupSegment, List<double> angleOptions, BelviLixFittings mcFittings)
        {
            List<Autodesk.Revit.DB.Element> elements = new List<Autodesk.Revit.DB.Element>
            {
                firstGroupSegment[0].element, firstGroupSegment[1].element, secondGroupSegment[0].element, secondGroupSegment[1].element
            };
            bool joinGroup(CRevCurveElement first, CRevCurveElement second, double angle)
            {
                if (!GeomUtils.isTwoElementOnLine(first, second))
                    return offsetJoin(first, second, angle);
                if (first.dimensions.Shape == second.dimensions.Shape && first.dimensions.Equals(second.dimensions))
                    return first.join(second);
                return ConnectTwoSegmentsWithTransition(first, second, mcFittings);
            }
            return tryAngles(angleOptions, true, angle => runConnect(RoutingPreferenceRuleGroupType.Elbows, elements,
                curves => joinGroup(curves[0], curves[1], angle) && joinGroup(curves[2], curves[3], angle)));
        }

        /// <summary>
        /// The offset: a new piece leaves the first segment at the angle and meets the second,
        /// which is lengthened back to it; false when the segments are on one line or too close
        /// along the run for the angle.
        /// </summary>
        private bool offsetJoin(CRevCurveElement first, CRevCurveElement second, double angle)
        {
            nearestEnds(first, second, out CRevConnector firstConn, out CRevConnector secondConn);
            XYZ from = firstConn.connector.Origin;
            XYZ forward = outward(first, firstConn);
            XYZ delta = secondConn.connector.Origin - from;
            double along = delta.DotProduct(forward);
            XYZ offset = delta - forward * along;
            double run = runFor(offset.GetLength(), angle);
            if (offset.GetLength() < 1e-6 || along < run)
                return false;

            XYZ to = from + forward * run + offset;
            secondConn.connector.Origin = to;
            return joinWithPiece(first, second, from, to);
        }

        /// <summary>
        /// Joins two segments that neither meet nor share a plane: both are brought to where
        /// their lines pass closest, and a new piece between them (at the chosen angle to the
        /// first) takes an elbow at each end.
        /// </summary>
        public ConnectState connectStyleTwoNonCoplanar(List<Autodesk.Revit.DB.Element> mainSegments, List<double> angleOptions, BelviLixFittings mcFittings)
        {
            return tryAngles(angleOptions, true, angle => runConnect(RoutingPreferenceRuleGroupType.Elbows, mainSegments, curves =>
            {
                CRevCurveElement first = curves[0];
                CRevCurveElement second = curves[1];
                XYZ onFirst = lineIntersection(first, second);
                XYZ onSecond = lineIntersection(second, first);
                CRevConnector firstConn = first.endConnectors.nearestConnector(onFirst);
                CRevConnector secondConn = second.endConnectors.nearestConnector(onSecond);
                double tol = getToleranceForOverlappedTwoLine(first, second);
                if (isInside(first, onFirst, tol) || isInside(second, onSecond, tol))
                    return false;

                XYZ from = onFirst - outward(first, firstConn) * runFor(onFirst.DistanceTo(onSecond), angle);
                firstConn.connector.Origin = from;
                secondConn.connector.Origin = onSecond;
                return joinWithPiece(first, second, from, onSecond);
            }));
        }

        /// <summary>
        /// Joins two segments on one line and a branch in another plane: a new piece rises from
        /// the main line, square to it, to the branch (which is brought to it at the chosen
        /// angle); the piece takes a tee on the main line and an elbow at the branch.
        /// </summary>
        public ConnectState connectStyleThreeNonCoplanar(List<Autodesk.Revit.DB.Element> mainSegments, List<double> angleOptions, BelviLixFittings mcFittings)
        {
            return tryAngles(angleOptions, true, angle => runConnect(RoutingPreferenceRuleGroupType.Junctions, mainSegments, curves =>
            {
                if (!splitMainAndBranch(curves, out CRevCurveElement main1, out CRevCurveElement main2, out CRevCurveElement branch))
                    return false;

                XYZ onMain = lineIntersection(main1, branch);
                XYZ onBranch = lineIntersection(branch, main1);
                CRevConnector branchConn = branch.endConnectors.nearestConnector(onBranch);
                XYZ top = onBranch - outward(branch, branchConn) * runFor(onMain.DistanceTo(onBranch), angle);
                branchConn.connector.Origin = top;
                CRevCurveElement riser = newPiece(main1, onMain, top);
                if (riser == null)
                    return false;
                CRevConnector mainConn1 = main1.endConnectors.nearestConnector(main2.startPoint);
                CRevConnector mainConn2 = main2.endConnectors.nearestConnector(main1.startPoint);
                CRevProductElement elbow = riser.connectWithElbow(branch);
                AddInsulationForFitting(elbow, riser, branch, null, null);
                return elbow != null && connectTee(main1, main2, riser, mainConn1, mainConn2, mcFittings);
            }));
        }

        private static ConnectState tryAngles(List<double> angleOptions, bool tryOtherAngles, Func<double, ConnectState> connect)
        {
            ConnectState res = ConnectState.UnkownError;
            for (int i = 0; i < angleOptions.Count && (i == 0 || tryOtherAngles); i++)
            {
                res = connect(angleOptions[i]);
                if (res == ConnectState.Successful)
                    break;
            }
            return res;
        }

        /// <summary>How far along the run a piece at the angle goes for the given offset (none at 90°).</summary>
        private static double runFor(double offset, double angle)
        {
            return Math.Abs(angle - Math.PI / 2) < 1e-6 ? 0.0 : offset / Math.Tan(angle);
        }

        /// <summary>The unit direction from the segment's body out through the given end.</summary>
        private static XYZ outward(CRevCurveElement curve, CRevConnector end)
        {
            XYZ dir = curve.direction.Normalize();
            XYZ mid = (curve.startPoint + curve.endPoint) * 0.5;
            return (end.connector.Origin - mid).DotProduct(dir) < 0 ? -dir : dir;
        }

        /// <summary>The end of each segment nearest the other.</summary>
        private static void nearestEnds(CRevCurveElement first, CRevCurveElement second, out CRevConnector firstConn, out CRevConnector secondConn)
        {
            firstConn = null;
            secondConn = null;
            double best = double.MaxValue;
            foreach (CRevConnector c1 in first.endConnectors)
            {
                foreach (CRevConnector c2 in second.endConnectors)
                {
                    double d = c1.connector.Origin.DistanceTo(c2.connector.Origin);
                    if (d < best)
                    {
                        best = d;
                        firstConn = c1;
                        secondConn = c2;
                    }
                }
            }
        }

        /// <summary>A new piece of the segment's type, level and system between the points.</summary>
        private CRevCurveElement newPiece(CRevCurveElement like, XYZ from, XYZ to)
        {
            if (from.DistanceTo(to) < 1e-6)
                return null;
            MEPSystem sys = like.mepCurve.MEPSystem;
            CRevCurveElement piece = CRevCurveElement.createNewCurve(like.curveType.curveType, like.level?.Id, sys?.GetTypeId(), from, to);
            piece?.inheritParameters(like);
            return piece;
        }

        /// <summary>A new piece from the first segment's end to the second's, with an elbow at each end.</summary>
        private bool joinWithPiece(CRevCurveElement first, CRevCurveElement second, XYZ from, XYZ to)
        {
            CRevCurveElement piece = newPiece(first, from, to);
            if (piece == null)
                return false;
            getCurDoc().Regenerate();
            CRevProductElement elbow1 = first.connectWithElbow(piece);
            CRevProductElement elbow2 = piece.connectWithElbow(second);
            AddInsulationForFitting(elbow1, first, piece, null, null);
            AddInsulationForFitting(elbow2, piece, second, null, null);
            AddInsulationForNeighbourByFitting(elbow1);
            AddInsulationForNeighbourByFitting(elbow2);
            AddServiceTypeForCableTrayFitting(elbow1, first);
            AddServiceTypeForCableTrayFitting(elbow2, first);
            return elbow1 != null && elbow2 != null;
        }
    }
}
