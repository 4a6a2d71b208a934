// Stand-in for MrvMacroDLL's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class MrvMacroDLL
{
    internal static void DELETE_MEMORY(void* p)
    {
        NativeHeap.Free(p);
    }
}
