using System;
using System.Linq;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        /// <summary>
        /// The point projected onto this piece's axis taken as unbounded; valid tells whether the
        /// projection falls within the piece. Null (and not valid) when the piece has no line.
        /// </summary>
        public XYZ projectOf(XYZ point, ref bool valid)
        {
            valid = false;
            Line line = (ApiElement?.Location as LocationCurve)?.Curve as Line;
            return line == null ? null : CRevGeomUtils.projectOf(line, point, ref valid);
        }

        /// <summary>
        /// Joins the open branch connector to this piece with a tap (takeoff fitting), which takes
        /// this piece's parameters. Null when the tap can't be made.
        /// </summary>
        public CRevProductElement connectWithTap(CRevConnector branchConnector)
        {
            if (branchConnector == null || !branchConnector.isValid || !isValid)
                return null;
            FamilyInstance tap;
            try
            {
                tap = OwnerDocument.Create.NewTakeoffFitting(branchConnector.connector, (MEPCurve)ApiElement);
                OwnerDocument.Regenerate();
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return null;
            }
            if (tap == null)
                return null;
            CRevProductElement retTap = new CRevProductElement(tap);
            retTap.inheritParameters(this);
            retTap.updateParameters();
            GC.KeepAlive(this);
            return retTap;
        }

        /// <summary>Like connectWithTap(branchCurve), then gives the tap the family symbol given.</summary>
        public CRevProductElement connectWithTap(CRevCurveElement branchCurve, FamilySymbol tapSymbol)
        {
            return withTapSymbol(connectWithTap(branchCurve), tapSymbol);
        }

        /// <summary>Gives the tap (when there is one) the family symbol given.</summary>
        CRevProductElement withTapSymbol(CRevProductElement tap, FamilySymbol tapSymbol)
        {
            if (tap != null && tapSymbol != null && tap.ApiElement.GetTypeId() != tapSymbol.Id)
            {
                tap.ApiElement.ChangeTypeId(tapSymbol.Id);
                OwnerDocument.Regenerate();
            }
            return tap;
        }
        /// <summary>
        /// Draws a new duct, pipe, cable tray or conduit of the curve type between the points. A
        /// null level is the active view's level (else the lowest level); a null system type is
        /// the document's first system type of the domain.
        /// </summary>
        public static CRevCurveElement createNewCurve(Element curveType, ElementId levelId, ElementId sysId, XYZ point1, XYZ point2)
        {
            if (curveType == null)
                return null;
            Document doc = curveType.Document;
            if (levelId == null || levelId == ElementId.InvalidElementId)
                levelId = doc.ActiveView?.GenLevel?.Id
                    ?? new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).FirstOrDefault()?.Id
                    ?? ElementId.InvalidElementId;
            MEPCurve curve;
            switch (curveType)
            {
                case DuctType _:
                    sysId ??= new FilteredElementCollector(doc).OfClass(typeof(MechanicalSystemType)).FirstElementId();
                    curve = Duct.Create(doc, sysId, curveType.Id, levelId, point1, point2);
                    break;
                case PipeType _:
                    sysId ??= new FilteredElementCollector(doc).OfClass(typeof(PipingSystemType)).FirstElementId();
                    curve = Pipe.Create(doc, sysId, curveType.Id, levelId, point1, point2);
                    break;
                case CableTrayType _:
                    curve = CableTray.Create(doc, curveType.Id, point1, point2, levelId);
                    break;
                case ConduitType _:
                    curve = Conduit.Create(doc, curveType.Id, point1, point2, levelId);
                    break;
                default:
                    return null;
            }
            return curve == null ? null : new CRevCurveElement(curve);
        }
        /// <summary>Turns this piece about its own axis so its profile normal follows the reference connector.</summary>
        public bool rotateToFixRoundBranchCreation(CRevConnector referenceConnector)
        {
            return locationRotate(calculateAngleForRotateToFixRoundBranchCreation(referenceConnector));
        }

        /// <summary>
        /// Joins this branch to the two main pieces with a tee at the branch's own angle (no
        /// turning to the main run, unlike connectWithTeeBranch). Null when the tee family can't
        /// take the angle.
        /// </summary>
        public CRevProductElement connectWithLateralTee(CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            if (!isValid || mainCurveConn1 == null || !mainCurveConn1.isValid || mainCurveConn2 == null || !mainCurveConn2.isValid)
                return null;
            CRevConnector conn = endConnectors.nearestConnector(mainCurveConn1.connector.Origin);
            if (conn == null || !conn.isValid)
                return null;
            FamilyInstance tee;
            try
            {
                tee = OwnerDocument.Create.NewTeeFitting(mainCurveConn1.connector, mainCurveConn2.connector, conn.connector);
                OwnerDocument.Regenerate();
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return null;
            }
            if (tee == null)
                return null;
            CRevProductElement retCre = new CRevProductElement(tee);
            using (var curve = new CRevCurveElement(mainCurveConn1.owner))
                retCre.inheritParameters(curve);
            retCre.updateParameters();
            GC.KeepAlive(this);
            return retCre;
        }
    }
}
