// Stand-in for CRunningIndexNative's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class CRunningIndexNative
{
    internal static void* destroyItem(CMrvRunningIndexItem* p, uint flags)
    {
        return NativeHeap.Free(p);
    }
}
