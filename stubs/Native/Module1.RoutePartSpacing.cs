// Stand-in for the native engine's route part spacing setters (Module1 functions no file declares): each sets the value its getter (one letter before) reads.

internal unsafe partial class Module1
{
    /// <summary>Sets the tee's main run spacing (read by bbns).</summary>
    internal static void bbnt(CRoutePartSpacing* p, double space)
    {
        NativeHeap.Set(p, "bbns", space);
    }

    /// <summary>Sets the tee's branch spacing (read by bbnu).</summary>
    internal static void bbnv(CRoutePartSpacing* p, double space)
    {
        NativeHeap.Set(p, "bbnu", space);
    }
}
