/*
 * Adds a path to the user's recent documents through the shell's SHAddToRecentDocs.
 */
using System.Runtime.InteropServices;

namespace RenriRix.Utils
{
    /// <summary>
    /// The Windows shell's list of recently used documents.
    /// </summary>
    public static class MostRecentlyUsedListUtils
    {
        /// <summary>
        /// Marks the argument as a wide-character path, which matches CharSet.Unicode below.
        /// </summary>
        private const uint SHARD_PATHW = 0x00000003;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern void SHAddToRecentDocs(uint flags, string path);

        public static void AddToRecentlyUsedDocs(string path)
        {
            SHAddToRecentDocs(SHARD_PATHW, path);
        }
    }
}
