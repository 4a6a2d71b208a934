/*
 * Holds session details the host sets, plus operating-system and hardware descriptions computed
 * once when the object is created.
 */
using System;
using RenriRix.Enums;

namespace RenriRix.Data
{
    /// <summary>
    /// What the hosting application tells the controller about the session it runs in.
    /// </summary>
    public class ControllerRuntimeInfo
    {
        public string TempDirName { get; set; }

        public string DialogTitle { get; set; }

        public string EOWPNamePrefix { get; set; }

        public MCCType ControllerType { get; set; }

        public SoftwareInfo Application { get; set; }

        public SoftwareInfo BelviLix { get; set; }

        public SoftwareInfo Platform { get; set; }

        /// <summary>
        /// Name is the platform enum's name, such as Win32NT, not a product name.
        /// </summary>
        public SoftwareInfo OperatingSystem { get; } = new SoftwareInfo { Name = Environment.OSVersion.Platform.ToString(), Version = Environment.OSVersion.Version };

        /// <summary>
        /// Gives text such as "8 processors, 64-bit"; the bitness is the operating system's, not
        /// the process's.
        /// </summary>
        public string Hardware { get; } = $"{Environment.ProcessorCount} processors, {(Environment.Is64BitOperatingSystem ? 64 : 32)}-bit";
    }
}
