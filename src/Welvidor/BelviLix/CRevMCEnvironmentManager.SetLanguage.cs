namespace Welvidor.BelviLix
{
    public partial class CRevMCEnvironmentManager
    {
        /// <summary>
        /// Keeps Revit's UI culture so that restoreLanguage puts it back when the operation ends.
        /// </summary>
        public void setLanguage()
        {
            m_RevitCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
        }
    }
}
