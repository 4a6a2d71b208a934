using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        /// <summary>
        /// Joins a branch part's first end to this piece with a tap of the family symbol given,
        /// turned the way the tap it replaces was; the curve type is that of the round curve the
        /// tap's size follows. Null when the tap can't be made.
        /// </summary>
        public CRevProductElement connectWithTap(Element curveType, CRevDetailedElement branchElement, FamilySymbol tapSymbol, XYZ handOrientation, XYZ facingOrientation)
        {
            if (curveType == null || branchElement == null || branchElement.endConnectors.size == 0)
                return null;
            CRevProductElement tap = connectWithTap(branchElement.endConnectors.connectorAt(0));
            if (tap == null)
                return null;
            if (tapSymbol != null && tap.ApiElement.GetTypeId() != tapSymbol.Id)
                tap.ApiElement.ChangeTypeId(tapSymbol.Id);
            if (tap.ApiElement is FamilyInstance instance)
            {
                if (handOrientation != null && instance.CanFlipHand && instance.HandOrientation.DotProduct(handOrientation) < 0)
                    instance.flipHand();
                if (facingOrientation != null && instance.CanFlipFacing && instance.FacingOrientation.DotProduct(facingOrientation) < 0)
                    instance.flipFacing();
            }
            OwnerDocument.Regenerate();
            return tap;
        }
    }
}
