namespace Welvidor.BelviLix
{
    public partial class CRevSprinklerDesignArea
    {
        /// <summary>
        /// Lets go of the zone's engine system; the engine's project owns it.
        /// </summary>
        private unsafe void releaseNativeData()
        {
            m_system = null;
        }
    }
}
