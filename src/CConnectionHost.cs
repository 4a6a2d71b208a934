using System.Runtime.InteropServices;


/// <summary>
/// The size is fixed at 340 bytes to match the native layout; it must not change unless the native
/// side changes too.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 340)]
public unsafe partial struct CConnectionHost // 340 size
{
}
