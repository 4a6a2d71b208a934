using System.IO;

namespace Welvidor.BelviLix.Common.Utility.IO
{
    /// <summary>
    /// File helpers for the load and save code.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// True when the file exists but another process holds it open, so it cannot be opened for
        /// exclusive read and write.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                return file.Exists;
            }
            return false;
        }
    }
}
