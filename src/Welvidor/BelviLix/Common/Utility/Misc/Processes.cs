using System.Diagnostics;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Starting other programs.
    /// </summary>
    public static class Processes
    {
        /// <summary>Opens the file in the program the system associates with it.</summary>
        public static void StartAndOpenFile(string filePath)
        {
            Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
        }
    }
}
