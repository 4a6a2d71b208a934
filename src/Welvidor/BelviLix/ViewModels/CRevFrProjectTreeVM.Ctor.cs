using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevFrProjectTreeVM
    {
        /// <summary>
        /// A tree without a discipline filter: coordination with no discipline ids shows every item.
        /// </summary>
        public CRevFrProjectTreeVM()
        {
            m_filterDiscipline = ViewDiscipline.Coordination;
        }
    }
}
