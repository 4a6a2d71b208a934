using System.IO;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Command.Batch
{
    public static class BatchUtils
    {
        /// <summary>
        /// The log of a batch command, named after its title, in the add-in's data folder.
        /// </summary>
        public static FileInfo DefaultLogFileLocation(string title)
        {
            return new FileInfo(Path.Combine(CRevAppUtils.applicationDataFolder(), "Batch", title + ".log"));
        }
    }
}
