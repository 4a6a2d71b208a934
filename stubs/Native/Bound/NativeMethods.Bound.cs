// Stand-in for NativeMethods's native engine functions (bound); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor.BelviLix;

internal static unsafe partial class NativeMethods
{
    internal static void* deleteCommandWrapper(Welvidor.BelviLix.CRevCommandWrapper* p, uint a1)
    {
        return NativeHeap.Free(p);
    }
}
