namespace Welvidor.BelviLix
{
    public partial class CRevLegendToolDialogData
    {
        /// <summary>
        /// Lets go of the selected engine report template (the engine's template list owns it).
        /// </summary>
        private unsafe void releaseResources()
        {
            m_selectedReportTemplate = null;
        }
    }
}
