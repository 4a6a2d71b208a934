// Stand-in for the native engine's geometry point (CGmPoint) as the engine's point arrays hold it: coordinates in millimetres.

internal static unsafe partial class NativeMethods
{
    internal static void gmPointCoordinates(CGmPoint* point, out double x, out double y, out double z)
    {
        x = NativeHeap.Get<double>(point, "x");
        y = NativeHeap.Get<double>(point, "y");
        z = NativeHeap.Get<double>(point, "z");
    }
}
