// Stand-in for the native engine's delete of CMrvPipeBalancingOptions that CRevPipeWorkBalancing calls.

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkBalancing
    {
        unsafe static void* delete_CMrvPipeBalancingOptions(CMrvPipeBalancingOptions* options, int flags)
        {
            return (flags & 1) != 0 ? NativeHeap.Free(options) : options;
        }
    }
}
