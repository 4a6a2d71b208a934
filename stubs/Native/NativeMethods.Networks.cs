// Stand-in for the native engine's delete functions of calculation networks and balancing methods (plain): the memory the stand-in handed out is freed.

internal static unsafe partial class NativeMethods
{
    internal static void deletePwpNetwork(CMrvPwpNetwork* p)
    {
        NativeHeap.Free(p);
    }

    internal static void deleteDwpNetwork(CMrvDwpNetwork* p)
    {
        NativeHeap.Free(p);
    }

    internal static void deleteBalancingMethod(CMrvBalancingMethod* p)
    {
        NativeHeap.Free(p);
    }
}
