// Stand-in for NativeModule's native engine functions (bound); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor.BelviLix;

internal static unsafe partial class NativeModule
{
    internal static void initUnitManager(CUnitManager* p, HWND__* a1)
    {
    }
}
