// Stand-in for the native engine's delete of CMrvPressureDropOptions that CRevPipeWorkPressureDropCalculation calls.

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkPressureDropCalculation
    {
        unsafe static void* delete_CMrvPressureDropOptions(CMrvPressureDropOptions* options, int flags)
        {
            return (flags & 1) != 0 ? NativeHeap.Free(options) : options;
        }
    }
}
