// Stand-in for NativeUtils's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class NativeUtils
{
    internal static bool systemTypesCompatible(int type1, int type2)
    {
        return type1 == type2;
    }

    internal static bool isOptionSet(int options, int option)
    {
        return (options & option) != 0;
    }

    internal static int currentOptions()
    {
        return NativeHeap.Get<int>(null, "options");
    }
}
