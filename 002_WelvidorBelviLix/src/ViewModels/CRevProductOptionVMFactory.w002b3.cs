namespace Welvidor.BelviLix.ViewModels
{
    partial class CRevProductOptionVMFactory
    {
        /// <summary>
        /// Forgets the cached option view models, so the next window builds them afresh.
        /// </summary>
        public static void uninitializeOptionVms()
        {
            sm_optionVmCache.Clear();
        }
    }
}
