/*
 * Constructor that passes the document and default curve type unchanged to the base.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevWaterPointConnectionVM
    {
        public CRevWaterPointConnectionVM(Document document, MEPCurveType defaultCurveType)
          : base(document, defaultCurveType)
        {
        }
    }
}
