// Stand-in for MrvNative's native engine project creation (plain): a new, empty project that deleteProject frees.

internal static unsafe partial class MrvNative
{
    internal static CMrvProject* createProject()
    {
        return NativeHeap.New<CMrvProject>();
    }
}
