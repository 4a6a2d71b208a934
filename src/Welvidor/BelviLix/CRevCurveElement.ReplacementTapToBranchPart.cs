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
            return turnTap(withTapSymbol(connectWithTap(branchElement.endConnectors.connectorAt(0)), tapSymbol), handOrientation, facingOrientation);
        }
    }
}
