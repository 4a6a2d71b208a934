// Stand-in for the native engine's CConnectionHost element id accessor; no engine here.

internal unsafe partial class Module1
{
    internal static long connectionHostElementId(CConnectionHost* host)
    {
        return NativeHeap.Get<long>(host, "elementId", -1);
    }
}
