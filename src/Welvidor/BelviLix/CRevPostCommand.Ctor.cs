using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevPostCommand
    {
        protected CRevPostCommand()
        {
        }

        /// <summary>
        /// A command on the application's active document.
        /// </summary>
        protected CRevPostCommand(UIApplication uiApp)
        {
            m_uiApplication = uiApp;
            m_uiDocument = uiApp.ActiveUIDocument;
            m_document = m_uiDocument?.Document;
        }
    }
}
