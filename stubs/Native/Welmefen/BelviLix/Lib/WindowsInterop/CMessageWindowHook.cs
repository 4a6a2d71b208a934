// Stand-in for the native engine's Welmefen::BelviLix::Lib::WindowsInterop::CMessageWindowHook (struct); no engine here.

namespace Welmefen.BelviLix.Lib.WindowsInterop;

public unsafe partial struct CMessageWindowHook
{
}
