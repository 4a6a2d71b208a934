namespace Welvidor.BelviLix
{
    public partial class CRevMCEnvironmentManager
    {
        /// <summary>
        /// Keeps Revit's UI culture for restoreLanguage; the add-in's texts follow that culture.
        /// </summary>
        public void setLanguage()
        {
            m_RevitCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
        }
    }
}
