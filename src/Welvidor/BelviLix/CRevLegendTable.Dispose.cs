namespace Welvidor.BelviLix
{
    public partial class CRevLegendTable
    {
        /// <summary>
        /// Lets go of the table's cells, element types and the engine's report template.
        /// </summary>
        private unsafe void remDisposes()
        {
            m_reportTemplate = null;
            m_cellArray = null;
            if (m_elements != null)
                m_elements.Clear();
        }
    }
}
