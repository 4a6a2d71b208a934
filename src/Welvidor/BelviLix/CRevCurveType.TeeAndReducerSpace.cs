using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// Sizes the temporary main and branch, splits the main where the branch starts and joins
        /// them with a tee; the spaces are how much each curve got shorter, in metres. The main
        /// piece the branch leans towards is the acute side; the right-angle space is the branch
        /// space across the main. The caller rolls the transaction back.
        /// </summary>
        private bool calculateTeeSpace(CRevCurveElement mainCurve, CRevCurveElement branchCurve, DimensionData mainSize, DimensionData branchSize,
            ref double maxMainCurveAcuteAngleSpace, ref double maxMainCurveObtuseAngleSpace, ref double maxBranchCurveRightAngleSpace, ref double maxBranchCurveSpace)
        {
            mainCurve.endConnectors.connectorAt(0).size = mainSize;
            branchCurve.endConnectors.connectorAt(0).size = branchSize;
            m_curveType.Document.Regenerate();

            XYZ mainMid = (mainCurve.endConnectors.connectorAt(0).connector.Origin + mainCurve.endConnectors.connectorAt(1).connector.Origin) / 2;
            CRevConnector branchStart = branchCurve.endConnectors.nearestConnector(mainMid);
            CRevConnector branchEnd = branchCurve.endConnectors.connectorAt(0) == branchStart ? branchCurve.endConnectors.connectorAt(1) : branchCurve.endConnectors.connectorAt(0);
            XYZ origin = branchStart.connector.Origin;
            XYZ branchDir = (branchEnd.connector.Origin - origin).Normalize();

            List<CRevConnector> cut = mainCurve.split(origin);
            if (cut == null || cut.Count < 2)
                return false;
            CRevCurveElement piece1 = new CRevCurveElement(cut[0].owner);
            CRevCurveElement piece2 = new CRevCurveElement(cut[1].owner);
            double length1 = piece1.length_mm;
            double length2 = piece2.length_mm;
            double branchLength = branchCurve.length_mm;

            CRevProductElement tee = branchCurve.connectWithTeeBranch(cut[0], cut[1]);
            if (tee == null)
                return false;

            m_curveType.Document.Regenerate();
            piece1.refresh();
            piece2.refresh();
            branchCurve.refresh();

            double space1 = (length1 - piece1.length_mm) / 1000;
            double space2 = (length2 - piece2.length_mm) / 1000;
            // The piece running away from the start along the branch direction is on the acute side.
            XYZ piece2Dir = (farEnd(piece2, origin) - origin).Normalize();
            bool piece2Acute = piece2Dir.DotProduct(branchDir) > 0;
            maxMainCurveAcuteAngleSpace = piece2Acute ? space2 : space1;
            maxMainCurveObtuseAngleSpace = piece2Acute ? space1 : space2;
            maxBranchCurveSpace = (branchLength - branchCurve.length_mm) / 1000;
            XYZ mainDir = (farEnd(piece2, origin) - farEnd(piece1, origin)).Normalize();
            maxBranchCurveRightAngleSpace = maxBranchCurveSpace * mainDir.CrossProduct(branchDir).GetLength();
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Space in metres that a reducer between the two sizes takes: two temporary 50 ft curves
        /// of the sizes are joined with a transition and measured, then rolled back.
        /// </summary>
        public unsafe double maxReducerSpace(DimensionData size1, DimensionData size2)
        {
            double reducerSpace = 0, flangeSpace1 = 0, flangeSpace2 = 0;
            using (SubTransaction myTransaction = new SubTransaction(m_curveType.Document))
            {
                myTransaction.Start();
                CRevCurveElement curve1 = CRevCurveElement.createNewCurve(m_curveType, new XYZ(0, 0, 0), new XYZ(50, 0, 0));
                CRevCurveElement curve2 = CRevCurveElement.createNewCurve(m_curveType, new XYZ(50, 0, 0), new XYZ(100, 0, 0));
                curve1.endConnectors.connectorAt(0).size = size1;
                curve2.endConnectors.connectorAt(0).size = size2;
                CRevProductElement reducer = curve1.connectWithTransition(curve2);
                if (reducer != null)
                    getReducerAndFlangeSpace(reducer, &reducerSpace, &flangeSpace1, &flangeSpace2);
                myTransaction.RollBack();
            }
            GC.KeepAlive(this);
            return reducerSpace;
        }

        private static XYZ farEnd(CRevCurveElement curve, XYZ point)
        {
            XYZ far = null;
            foreach (CRevConnector conn in curve.endConnectors)
            {
                if (far == null || conn.connector.Origin.DistanceTo(point) > far.DistanceTo(point))
                    far = conn.connector.Origin;
            }
            return far;
        }
    }
}
