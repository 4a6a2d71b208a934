// Stand-in for the native engine's delete of CMrvWaterBalancingOptions that CRevPipeWorkWaterBalancing calls.

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkWaterBalancing
    {
        unsafe static void* delete_CMrvWaterBalancingOptions(CMrvWaterBalancingOptions* options, int flags)
        {
            return (flags & 1) != 0 ? NativeHeap.Free(options) : options;
        }
    }
}
