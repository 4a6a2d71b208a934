// Stand-in for the native engine's Welmefen::BelviLix::Lib::WindowsInterop::CHookWindowInterop (plain): a hook window exists while its state says so.

namespace Welmefen.BelviLix.Lib.WindowsInterop;

public static unsafe partial class CHookWindowInterop
{
    public static bool windowExists(CHookWindow* window)
    {
        return window != null && NativeHeap.Get<bool>(window, "windowExists");
    }
}
