// Stand-in for the native engine's install and data folders: the add-in's own folder and its Data folder.
using System.IO;

internal static class NativeFolders
{
    public static string Install => Path.GetDirectoryName(typeof(NativeFolders).Assembly.Location);

    public static string Data => Path.Combine(Install, "Data");
}
