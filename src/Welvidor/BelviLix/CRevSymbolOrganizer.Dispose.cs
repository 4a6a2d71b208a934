namespace Welvidor.BelviLix
{
    public partial class CRevSymbolOrganizer
    {
        /// <summary>
        /// Disposes the elements kept with their old insertion points and lets go of the instances.
        /// </summary>
        private void dispose()
        {
            if (m_oldInsertionPoints != null)
            {
                foreach (var item in m_oldInsertionPoints)
                    item.Item1?.Dispose();
                m_oldInsertionPoints.Clear();
            }
            m_familyInstances?.Clear();
        }
    }
}
