/*
 * Reserves an opaque, fixed 72-byte sequential struct with no declared fields.
 */
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Size = 72)]
public unsafe struct CConnectionHostArray // 72 size
{
}
