using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        /// <summary>
        /// Like connectWithTap(branchCurve, tapSymbol), then turns the tap the way a tap it
        /// replaces was turned (its hand and facing orientations, when given).
        /// </summary>
        public CRevProductElement connectWithTap(CRevCurveElement branchCurve, FamilySymbol tapSymbol, XYZ handOrientation, XYZ facingOrientation)
        {
            return turnTap(connectWithTap(branchCurve, tapSymbol), handOrientation, facingOrientation);
        }

        /// <summary>Turns the tap (when there is one) the way a tap it replaces was turned.</summary>
        CRevProductElement turnTap(CRevProductElement tap, XYZ handOrientation, XYZ facingOrientation)
        {
            if (tap?.ApiElement is FamilyInstance instance)
            {
                bool flipped = false;
                if (handOrientation != null && instance.CanFlipHand && instance.HandOrientation.DotProduct(handOrientation) < 0)
                    flipped |= instance.flipHand();
                if (facingOrientation != null && instance.CanFlipFacing && instance.FacingOrientation.DotProduct(facingOrientation) < 0)
                    flipped |= instance.flipFacing();
                if (flipped)
                    OwnerDocument.Regenerate();
            }
            return tap;
        }
    }
}
