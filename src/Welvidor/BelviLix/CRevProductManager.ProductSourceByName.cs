using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    public partial class CRevProductManager
    {
        /// <summary>
        /// The registered source with the name; null when there is none.
        /// </summary>
        private IRevProductSource productSourceByName(string sourceName)
        {
            return m_sources.Find(source => source.name == sourceName);
        }
    }
}
