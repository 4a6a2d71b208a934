using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevOtherPipeConnectionVM
    {
        /// <summary>The given insulation type code is the one selected at start.</summary>
        public CRevOtherPipeConnectionVM(Document document, MEPCurveType defaultCurveType, string insTypeName)
          : base(document, defaultCurveType)
        {
            selectedICode = insTypeName;
        }
    }
}
