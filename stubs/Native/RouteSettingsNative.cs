// Stand-in for RouteSettingsNative's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class RouteSettingsNative
{
    internal static bool isVerticalFirst(CRouteSettings* p)
    {
        return NativeHeap.Get<bool>(p, "verticalFirst");
    }

    internal static double getHeight(CRouteSettings* p)
    {
        return p->m_H;
    }

    internal static double getDistance(CRouteSettings* p)
    {
        return p->m_D;
    }

    internal static double getLength(CRouteSettings* p)
    {
        return p->m_L;
    }

    internal static double getBranchOffset(CRouteSettings* p)
    {
        return NativeHeap.Get<double>(p, "branchOffset");
    }
}
