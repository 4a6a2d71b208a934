// Stand-in for the native engine's system list of a project (dataset); no engine here: the systems are those the project keeps, none by default.

internal static unsafe partial class NativeMethods
{
    /// <summary>The project's systems; null when it has none.</summary>
    internal static CMrvSystemArray* projectSystems(CMrvProject* project)
    {
        return project == null ? null : NativeHeap.GetPtr<CMrvSystemArray>(project, "systems");
    }

    /// <summary>Whether the electrical system is a feeder (a supply between switchboards).</summary>
    internal static bool isFeederSystem(CMrvSystem* system)
    {
        return NativeHeap.Get<bool>(system, "isFeeder");
    }
}
