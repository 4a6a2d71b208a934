namespace Welvidor.BelviLix.CablePacketRoute
{
    public partial class CSettingsUI
    {
        /// <summary>
        /// Closes the tolerance toolbar if it is still open.
        /// </summary>
        protected void disposeManaged()
        {
            if (m_toolbarWnd != null)
            {
                m_toolbarWnd.Close();
                m_toolbarWnd = null;
            }
        }
    }
}
