// Stand-in for the native engine's symbol lookup in a project's dataset (the 2D symbols the dataset holds, by id).

internal static unsafe partial class MrvNative
{
    /// <summary>Copies the project's symbol with the id into symbol; false when the project holds no such symbol.</summary>
    internal static bool findSymbolModel(CMrvProject* project, string id, CMcSymbolModel* symbol)
    {
        if (project == null || !NativeHeap.Get<bool>(project, "symbol_" + id))
            return false;
        NativeHeap.Set(symbol, "id", id);
        return true;
    }
}
