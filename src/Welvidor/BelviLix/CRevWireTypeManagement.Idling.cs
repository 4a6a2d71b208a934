using Autodesk.Revit.UI.Events;

namespace Welvidor.BelviLix
{
    internal partial class CRevWireTypeManagement
    {
        /// <summary>
        /// The one manager, made on first use.
        /// </summary>
        public static CRevWireTypeManagement instance
        {
            get
            {
                if (sm_instance == null)
                    sm_instance = new CRevWireTypeManagement();
                return sm_instance;
            }
        }

        /// <summary>
        /// Called from CRevRegisterIdlingEvent's external event; the wire type parameters are then
        /// written at the next idle moment, once, when Revit allows a transaction.
        /// </summary>
        public void registerIdlingEvent()
        {
            m_uiApplication.Idling += onIdling;
        }

        private void onIdling(object sender, IdlingEventArgs e)
        {
            m_uiApplication.Idling -= onIdling;
            if (m_uiApplication.ActiveUIDocument != null)
                initWireTypeParameters();
        }
    }
}
