namespace Welvidor.BelviLix.Install
{
    public abstract partial class CExtProductInstall
    {
        /// <summary>
        /// Installs products in the active document, in the command's discipline.
        /// </summary>
        private protected override bool performCommandTasks()
        {
            CRevProductInstall productInstall = new CRevProductInstall(m_uiDocument.Document);
            productInstall.activeDiscipline = defaultDiscipline;
            return productInstall.install();
        }
    }
}
