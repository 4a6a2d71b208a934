namespace Welvidor.BelviLix
{
    public partial class CRevSymbolTable
    {
        /// <summary>
        /// Lets go of the instances and the row and column outlines gathered for the table.
        /// </summary>
        private void dispose()
        {
            m_instanceLocArr?.Clear();
            m_instanceArrayById?.Clear();
            m_rowsAsOutline?.Clear();
            m_columnsAsOutline?.Clear();
        }
    }
}
