// Stand-in for the native engine's dataset reading and writing (a project's product dataset, kept as the bytes read).

internal static unsafe partial class MrvNative
{
    /// <summary>Reads the dataset bytes into the project; an empty dataset is a valid one.</summary>
    internal static bool readDataset(CMrvProject* project, byte[] content)
    {
        if (project == null || content == null)
            return false;
        NativeHeap.Set(project, "dataset", (byte[])content.Clone());
        return true;
    }

    /// <summary>The project's dataset bytes; null when the project holds none.</summary>
    internal static byte[] writeDataset(CMrvProject* project)
    {
        return project == null ? null : NativeHeap.Get<byte[]>(project, "dataset");
    }
}
