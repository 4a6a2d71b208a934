// Stand-in for RouteSettingsAccess's native setters used by the sewer connection dialogs (plain).
internal static unsafe partial class RouteSettingsAccess
{
    internal static void setRouteIndex(CRouteSettings* p, int index)
    {
        NativeHeap.Set(p, "routeIndex", index);
    }

    internal static void setConnectionType(CRouteSettings* p, int type)
    {
        NativeHeap.Set(p, "connectionType", type);
    }

    internal static void setConnectionToMainPipe(CRouteSettings* p, int type)
    {
        NativeHeap.Set(p, "connectionToMainPipe", type);
    }

    internal static void setBranchAngle(CRouteSettings* p, double angle)
    {
        NativeHeap.Set(p, "branchAngle", angle);
    }
}
