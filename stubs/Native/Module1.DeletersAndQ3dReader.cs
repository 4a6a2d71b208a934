// Stand-in for the global Module1's native functions (object deleters, Q3d reader) that no built file declares; the native engine can't be had.

internal unsafe partial class Module1
{
    internal static void* bbbl(CMrvDuctworkOptions* obj, uint flags)
    {
        return (flags & 1) != 0 ? NativeHeap.Free(obj) : obj;
    }

    internal static void* bbbm(CChBuffer* obj, uint flags)
    {
        return (flags & 1) != 0 ? NativeHeap.Free(obj) : obj;
    }

    internal static void* bbbn(CMrvStfHandler* obj, uint flags)
    {
        return (flags & 1) != 0 ? NativeHeap.Free(obj) : obj;
    }

    internal static void* bbbo(CPrjProductArray* obj, uint flags)
    {
        return (flags & 1) != 0 ? NativeHeap.Free(obj) : obj;
    }

    internal static void* bbbp(CRoomDeviceArray* obj, uint flags)
    {
        return (flags & 1) != 0 ? NativeHeap.Free(obj) : obj;
    }

    internal static void* bbbq(CWszArray* obj, uint flags)
    {
        return (flags & 1) != 0 ? NativeHeap.Free(obj) : obj;
    }

    // The engine's Q3d reader is not here: no geometry is read from the hex data.
    internal static CQ3dGeometry* readQ3dGeometry(sbyte* hexData)
    {
        return null;
    }
}
