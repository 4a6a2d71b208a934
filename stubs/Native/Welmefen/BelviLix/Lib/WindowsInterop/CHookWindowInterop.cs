// Stand-in for the native engine's Welmefen::BelviLix::Lib::WindowsInterop::CHookWindowInterop; no engine here: a hook window exists while its object does.

namespace Welmefen.BelviLix.Lib.WindowsInterop;

public static unsafe partial class CHookWindowInterop
{
    public static bool windowExists(CHookWindow* window) => window != null;
}
