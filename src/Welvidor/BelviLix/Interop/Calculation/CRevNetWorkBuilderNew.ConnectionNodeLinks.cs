using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevNetWorkBuilderNew
    {
        /// <summary>
        /// When project links are followed and the two elements lie in different models, the
        /// remote one is kept as a link element to go on from; with bothWays the local one too.
        /// </summary>
        protected void checkConnectionNodeLinks(Element localLink, Element remoteLink, bool bothWays)
        {
            if (!projectLinksSupported || localLink == null || remoteLink == null || localLink.Document.Equals(remoteLink.Document))
                return;
            m_LinkElements.Push(remoteLink);
            if (bothWays)
                m_LinkElements.Push(localLink);
        }
    }
}
