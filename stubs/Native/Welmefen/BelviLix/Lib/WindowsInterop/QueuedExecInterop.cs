// Stand-in for the native engine's Welmefen::BelviLix::Lib::WindowsInterop::QueuedExecInterop; no engine here: nothing runs queued.

namespace Welmefen.BelviLix.Lib.WindowsInterop;

public static unsafe partial class QueuedExecInterop
{
    public static bool isInQueuedFunction(CMessageWindowHook* hook) => false;
}
