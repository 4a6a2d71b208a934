// Stand-in for MrvNative's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class MrvNative
{
    internal static void* deleteProject(CMrvProject* p, uint a1)
    {
        return NativeHeap.Free(p);
    }
}
