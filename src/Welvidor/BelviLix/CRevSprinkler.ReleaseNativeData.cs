namespace Welvidor.BelviLix
{
    public partial class CRevSprinkler
    {
        /// <summary>
        /// Lets go of the engine's system and installation grid; the engine's project owns them.
        /// </summary>
        private unsafe void releaseNativeData()
        {
            m_sprinklerSystem = null;
            m_sprinklerGrid = null;
        }
    }
}
