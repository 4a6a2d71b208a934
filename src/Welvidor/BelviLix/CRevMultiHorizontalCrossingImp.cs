/*
 * Horizontal crossing command that differs from its base only by reporting multi-crossing mode.
 */
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevMultiHorizontalCrossingImp : CRevHorizontalCrossingImp
    {
        public CRevMultiHorizontalCrossingImp(UIDocument uiDoc)
                :base(uiDoc)
        {
        }

        protected override bool isMultiCrossing() { return true; }
    }
}
