using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using BelviLix.Modify.UI;
using BelviLixModifyUtility;
using BelviLixPluginsInteraction;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix.Modify
{
    public partial class SegmentConnectInterfaceUtils
    {
        /// <summary>
        /// Tells how the selected segments lie: two parallel ones on one line or beside each
        /// other, two meeting at a corner or one ending on the other, and for two to four whether
        /// they share a plane. The overlap tolerance is getToleranceForOverlappedTwoLine's.
        /// </summary>
        public ConnectStyle checkSegmentConnectStyle(List<Autodesk.Revit.DB.Element> mainSegments)
        {
            List<CRevCurveElement> curves = mainSegments.Select(e => new CRevCurveElement(e)).ToList();
            double tol = getToleranceForOverlappedTwoLine(curves[0], curves[1]);
            bool coplanar = isCoplanar(curves, tol);
            if (curves.Count == 2)
            {
                CRevCurveElement first = curves[0];
                CRevCurveElement second = curves[1];
                if (CRevGeomUtils.isParallel(first.direction, second.direction, 0.1))
                {
                    return CRevGeomUtils.isPointInLine(first.startPoint, first.direction, second.startPoint, UnitUtils.ConvertFromInternalUnits(tol, UnitTypeId.Millimeters)) ? ConnectStyle.TwoParallelConcentric : ConnectStyle.TwoParallelNotConcentric;
                }
                if (!coplanar)
                    return ConnectStyle.TwoNonCoplanar;
                XYZ meet = lineIntersection(first, second);
                return (isInside(first, meet, tol) || isInside(second, meet, tol)) ? ConnectStyle.TwoCoplaneBranch : ConnectStyle.TwoCoplaneElbow;
            }
            if (curves.Count == 3)
                return coplanar ? ConnectStyle.ThreeCoplaneBranch : ConnectStyle.ThreeNonCoplanar;
            return coplanar ? ConnectStyle.FourCoplaneBranch : ConnectStyle.FourNonCoplanar;
        }

        /// <summary>
        /// Joins a branch segment that ends on the side of a main segment: a duct gets a tap,
        /// other segments a tee, the main segment being split where the branch meets it.
        /// </summary>
        public ConnectState connectStyleTwoCoplaneBranch(List<Autodesk.Revit.DB.Element> mainSegments, BelviLixFittings mcFittings)
        {
            return runConnect(RoutingPreferenceRuleGroupType.Junctions, mainSegments, curves =>
            {
                CRevCurveElement main = curves[0];
                CRevCurveElement branch = curves[1];
                double tol = getToleranceForOverlappedTwoLine(main, branch);
                if (!isInside(main, lineIntersection(main, branch), tol))
                {
                    main = curves[1];
                    branch = curves[0];
                }
                if (main.isDuct())
                    return ConnectTwoSegmentsWithTapFitting(main, branch);

                List<CRevConnector> cut = main.split(lineIntersection(main, branch));
                if (cut == null)
                    return false;
                CRevCurveElement main2 = new CRevCurveElement(cut[1].owner);
                return connectTee(main, main2, branch, cut[0], cut[1], mcFittings);
            });
        }

        /// <summary>
        /// Joins three coplanar segments, two on one line and a branch: a perpendicular branch
        /// with a tee, any other with a lateral tee (drainage with a sanitary tee).
        /// </summary>
        public ConnectState connectStyleThreeCoplaneBranch(List<Autodesk.Revit.DB.Element> mainSegments, BelviLixFittings mcFittings)
        {
            return runConnect(RoutingPreferenceRuleGroupType.Junctions, mainSegments, curves =>
            {
                if (!splitMainAndBranch(curves, out CRevCurveElement main1, out CRevCurveElement main2, out CRevCurveElement branch))
                    return false;

                CRevConnector mainConn1 = main1.endConnectors.nearestConnector(main2.startPoint);
                CRevConnector mainConn2 = main2.endConnectors.nearestConnector(main1.startPoint);
                if (CRevGeomUtils.isPerpendicular(main1.direction, branch.direction, 0.1))
                    return connectTee(main1, main2, branch, mainConn1, mainConn2, mcFittings);
                return ConnectThreeSegmentsWithLateralTeeBranch(main1, main2, branch, mcFittings);
            });
        }

        /// <summary>
        /// Of three segments, the two that run on one line (the main) and the third (the branch);
        /// false when no two do.
        /// </summary>
        private static bool splitMainAndBranch(List<CRevCurveElement> curves, out CRevCurveElement main1, out CRevCurveElement main2, out CRevCurveElement branch)
        {
            for (int b = 0; b < 3; b++)
            {
                branch = curves[b];
                main1 = curves[(b + 1) % 3];
                main2 = curves[(b + 2) % 3];
                if (CRevGeomUtils.isParallel(main1.direction, main2.direction, 0.1) && GeomUtils.isTwoElementOnLine(main1, main2))
                    return true;
            }
            main1 = main2 = branch = null;
            return false;
        }

        /// <summary>
        /// Joins two main segments and a branch with the add-in's sanitary tee family, placed
        /// where the branch meets the main line.
        /// </summary>
        private bool ConenctThreeSegmetnsWithSanitaryTee(CRevCurveElement mainSegment1, CRevCurveElement mainSegment2, CRevCurveElement branchSegment, BelviLixFittings mcFittings)
        {
            FamilySymbol teeSymbol = getSanitaryTeeFitting();
            if (teeSymbol == null)
                return false;
            if (!teeSymbol.IsActive)
                teeSymbol.Activate();

            CRevConnector mainCurveConn1 = mainSegment1.endConnectors.nearestConnector(mainSegment2.startPoint);
            CRevConnector mainCurveConn2 = mainSegment2.endConnectors.nearestConnector(mainSegment1.startPoint);
            CRevConnector branchCurveConn = branchSegment.endConnectors.nearestConnector(mainCurveConn1.connector.Origin);
            XYZ location = lineIntersection(mainSegment1, branchSegment);
            FamilyInstance tee = getCurDoc().Create.NewFamilyInstance(location, teeSymbol, mainSegment1.level, StructuralType.NonStructural);
            CRevProductElement teeElem = new CRevProductElement(tee);
            if (!ConnectWithSanitaryTeeFitting(teeElem, branchCurveConn, mainCurveConn1, mainCurveConn2))
                return false;
            AddInsulationForFitting(teeElem, mainSegment1, mainSegment2, branchSegment, null);
            AddInsulationForNeighbourByFitting(teeElem);
            return true;
        }

        /// <summary>True for a cable tray whose type is a ladder tray.</summary>
        private bool IsLadderCableTray(Autodesk.Revit.DB.Element element)
        {
            CableTrayType type = element?.Document.GetElement(element.GetTypeId()) as CableTrayType;
            return type != null && type.ShapeType == CableTrayShape.LadderCableTray;
        }

        /// <summary>
        /// A tee between two main pieces and a branch; a drainage pipe with the drainage-tee
        /// option gets the sanitary tee.
        /// </summary>
        private bool connectTee(CRevCurveElement main1, CRevCurveElement main2, CRevCurveElement branch, CRevConnector mainConn1, CRevConnector mainConn2, BelviLixFittings mcFittings)
        {
            if (main1.isPipe() && mcFittings.IsCheckDrainageTee && RevitModifyInteraction.PipeSystemClassificationIsSanitary(getCurDoc(), main1.ApiElement))
                return ConenctThreeSegmetnsWithSanitaryTee(main1, main2, branch, mcFittings);
            CRevProductElement resElem = branch.connectWithTeeBranch(mainConn1, mainConn2);
            AddInsulationForFitting(resElem, main1, main2, branch, null);
            AddInsulationForNeighbourByFitting(resElem);
            AddServiceTypeForCableTrayFitting(resElem, main1);
            return resElem != null;
        }

        /// <summary>
        /// Runs one connect in its own transaction, as the other styles do: committed on success,
        /// else rolled back, NoFittinginProject when a segment type has no active fitting of the
        /// given group for its size.
        /// </summary>
        private ConnectState runConnect(RoutingPreferenceRuleGroupType fittingGroup, List<Autodesk.Revit.DB.Element> mainSegments, Func<List<CRevCurveElement>, bool> connect)
        {
            ConnectState res = ConnectState.UnkownError;
            Transaction connectTrans = new Transaction(getCurDoc());
            if (connectTrans.Start("Connect") != TransactionStatus.Started)
                return res;
            SetErrorFailureHandling(connectTrans);
            try
            {
                List<CRevCurveElement> curves = mainSegments.Select(e => new CRevCurveElement(e)).ToList();
                if (connect(curves))
                {
                    if (connectTrans.Commit() == TransactionStatus.Committed)
                        return ConnectState.Successful;
                    res = ConnectState.RevitCommitError;
                }
                else if (curves.Any(c => c.isValid && c.curveType.activeFittingType(fittingGroup, c.dimensions) == null))
                {
                    res = ConnectState.NoFittinginProject;
                }
            }
            catch (Exception)
            {
                res = ConnectState.UnkownError;
            }
            if (connectTrans.GetStatus() == TransactionStatus.Started)
                connectTrans.RollBack();
            return res;
        }

        /// <summary>The point of the first segment's line nearest the second segment's line.</summary>
        private static XYZ lineIntersection(CRevCurveElement first, CRevCurveElement second)
        {
            XYZ d1 = first.direction.Normalize();
            XYZ d2 = second.direction.Normalize();
            XYZ w = first.startPoint - second.startPoint;
            double b = d1.DotProduct(d2);
            double denominator = 1 - b * b;
            if (Math.Abs(denominator) < 1e-9)
                return first.endPoint;
            double t = (b * d2.DotProduct(w) - d1.DotProduct(w)) / denominator;
            return first.startPoint + d1 * t;
        }

        /// <summary>True when the point lies on the segment farther than tol from both its ends.</summary>
        private static bool isInside(CRevCurveElement curve, XYZ point, double tol)
        {
            XYZ dir = curve.direction.Normalize();
            double t = (point - curve.startPoint).DotProduct(dir);
            double length = curve.startPoint.DistanceTo(curve.endPoint);
            return t > tol && t < length - tol;
        }

        /// <summary>True when every segment's ends lie within tol of one plane.</summary>
        private static bool isCoplanar(List<CRevCurveElement> curves, double tol)
        {
            XYZ origin = curves[0].startPoint;
            XYZ dir = curves[0].direction.Normalize();
            XYZ normal = null;
            foreach (CRevCurveElement c in curves.Skip(1))
            {
                XYZ n = dir.CrossProduct(c.direction);
                if (n.GetLength() < 1e-6)
                    n = dir.CrossProduct(c.startPoint - origin);
                if (n.GetLength() > 1e-6)
                {
                    normal = n.Normalize();
                    break;
                }
            }
            if (normal == null)
                return true;
            return curves.All(c => Math.Abs((c.startPoint - origin).DotProduct(normal)) <= tol
                                && Math.Abs((c.endPoint - origin).DotProduct(normal)) <= tol);
        }
    }
}
