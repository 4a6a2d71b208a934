using System;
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
            CRevProductElement tap = connectWithTap(branchCurve);
            if (tap != null && tapSymbol != null && tap.ApiElement.GetTypeId() != tapSymbol.Id)
            {
                tap.ApiElement.ChangeTypeId(tapSymbol.Id);
                OwnerDocument.Regenerate();
            }
            return tap;
        }
    }
}
