// Stand-in for NativeBom's report engine functions (plain); the native engine can't be had.

internal static unsafe partial class NativeBom
{
    /// <summary>Whether the property is written to a shared parameter.</summary>
    internal static bool isShared(MrvBOM.CBomProperty* p)
    {
        return NativeHeap.Get<bool>(p, "isShared");
    }
}
