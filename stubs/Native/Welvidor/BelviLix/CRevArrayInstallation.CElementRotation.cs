// Stand-in for the native engine's Welvidor::BelviLix::CRevArrayInstallation::CElementRotation (a 56-byte item the callers copy whole).
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix;

public unsafe partial struct CRevArrayInstallation
{
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    public partial struct CElementRotation
    {
    }
}
