namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctWorkNew
    {
        /// <summary>
        /// Frees the native calculation network and the balancing method this part work holds.
        /// The calculation options belong to the calculations that hand them over.
        /// </summary>
        protected unsafe void releaseNativeData()
        {
            if (m_mrvNetwork != null)
            {
                NativeMethods.deleteDwpNetwork(m_mrvNetwork);
                m_mrvNetwork = null;
            }
            if (m_balancingMethod != null)
            {
                NativeMethods.deleteBalancingMethod(m_balancingMethod);
                m_balancingMethod = null;
            }
        }
    }
}
