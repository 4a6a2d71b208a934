using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevRadiatorConnectionVM
    {
        /// <summary>Flow settings (multi connection) are offered when supportFlow is set.</summary>
        public CRevRadiatorConnectionVM(Document document, MEPCurveType defaultCurveType, bool supportFlow)
          : base(document, defaultCurveType)
        {
            isMultiConnection = supportFlow;
        }
    }
}
