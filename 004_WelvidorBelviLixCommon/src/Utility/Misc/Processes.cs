using System.Diagnostics;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Starting other programs.
    /// </summary>
    public static class Processes
    {
        /// <summary>
        /// Opens the file with the program the system associates with it (a report just written).
        /// </summary>
        public static void StartAndOpenFile(string fileName)
        {
            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
        }
    }
}
