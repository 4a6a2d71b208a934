// Stand-in for RouteSettingsAccess's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class RouteSettingsAccess
{
    internal static void setOutputFloorLvlOffset(CRouteSettings* p, double offset)
    {
        NativeHeap.Set(p, "outputFloorLvlOffset", offset);
    }

    internal static double getOutputFloorLvlOffset(CRouteSettings* p)
    {
        return NativeHeap.Get<double>(p, "outputFloorLvlOffset");
    }

    internal static bool getVerticallyFromDevice(CRouteSettings* p)
    {
        return NativeHeap.Get<bool>(p, "verticallyFromDevice");
    }

    internal static bool getUseFloorLvlOffset(CRouteSettings* p)
    {
        return NativeHeap.Get<bool>(p, "useFloorLvlOffset");
    }
}
