using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevPipeConnectionVM
    {
        /// <summary>
        /// Works on the given document; the default pipe type is the one chosen until a last used
        /// one is restored.
        /// </summary>
        protected CRevPipeConnectionVM(Document document, MEPCurveType defaultCurveType)
        {
            m_document = document;
            if (defaultCurveType != null)
                lastUsedPipeTypeId = ElemId.GetValue(defaultCurveType.Id);
        }
    }
}
