// Stand-in for the native engine's Welvidor::BelviLix::CRevArrayInstallation, whose CElementRotation items Module1's vector helpers copy; no engine here.

namespace Welvidor.BelviLix;

public unsafe partial struct CRevArrayInstallation
{
}
