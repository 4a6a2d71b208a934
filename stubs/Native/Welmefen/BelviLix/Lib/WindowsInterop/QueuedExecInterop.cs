// Stand-in for the native engine's Welmefen::BelviLix::Lib::WindowsInterop::QueuedExecInterop (plain): whether the hook is running a queued function.

namespace Welmefen.BelviLix.Lib.WindowsInterop;

public static unsafe partial class QueuedExecInterop
{
    public static bool isInQueuedFunction(CMessageWindowHook* hook)
    {
        return hook != null && NativeHeap.Get<bool>(hook, "inQueuedFunction");
    }
}
