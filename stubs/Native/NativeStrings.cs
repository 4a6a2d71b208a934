// Stand-in for NativeStrings's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class NativeStrings
{
    internal static char* toWideChars(CWsz* p)
    {
        return NativeMethods.wszChars(p);
    }
}
