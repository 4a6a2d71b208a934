/*
 * Fixed-size 18-byte native value type whose static dispose forwards a pointer to it to
 * Module1.disposeCByteBuffer.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 18)]
[global::System.Runtime.CompilerServices.NativeCppClass]
public unsafe struct CByteBuffer
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public static unsafe void dispose(CByteBuffer* A_0)
    {
        Module1.disposeCByteBuffer(A_0);
    }
}
