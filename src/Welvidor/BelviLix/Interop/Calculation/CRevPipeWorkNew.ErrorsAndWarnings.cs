using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkNew
    {
        /// <summary>
        /// Writes the errors and warnings of the piping network's parts in the document.
        /// </summary>
        public unsafe bool updateErrorsAndWarningsToDoc(Document doc)
        {
            return m_mrvNetwork != null && updateErrorsAndWarningsToDoc(doc, &m_mrvNetwork->xnet);
        }
    }
}
