namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkNew
    {
        /// <summary>
        /// Frees the native calculation network and the heating balancing method this part work
        /// holds. The calculation options belong to the calculations that hand them over.
        /// </summary>
        protected unsafe void releaseResources()
        {
            if (m_mrvNetwork != null)
            {
                NativeMethods.deletePwpNetwork(m_mrvNetwork);
                m_mrvNetwork = null;
            }
            if (m_heatBalancingMethod != null)
            {
                NativeMethods.deleteBalancingMethod(m_heatBalancingMethod);
                m_heatBalancingMethod = null;
            }
        }
    }
}
