// Stand-in for the native coil setter of the connection size chosen in the radiator options (plain).
internal static unsafe partial class CoilNative
{
    internal static void setConnectionSize(CMrvDeviceCoil* p, int size)
    {
        NativeHeap.Set(p, "connectionSize", size);
    }
}
