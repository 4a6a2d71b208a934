// Stand-in for the native engine's delete of CMrvPipeSizingOptions that CRevPipeWorkSizing calls.

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkSizing
    {
        unsafe static void* delete_CMrvPipeSizingOptions(CMrvPipeSizingOptions* options, int flags)
        {
            return (flags & 1) != 0 ? NativeHeap.Free(options) : options;
        }
    }
}
