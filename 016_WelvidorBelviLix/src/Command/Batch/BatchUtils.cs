using System.IO;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// Helpers shared by the batch commands.
    /// </summary>
    public static class BatchUtils
    {
        /// <summary>
        /// The log file of a batch command, named after it, in the application data folder's Batch
        /// subfolder.
        /// </summary>
        public static FileInfo DefaultLogFileLocation(string commandName)
        {
            return new FileInfo(Path.Combine(CRevAppUtils.applicationDataFolder(), "Batch", commandName + ".log"));
        }
    }
}
