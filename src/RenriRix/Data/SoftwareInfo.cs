using System;

namespace RenriRix.Data
{
    /// <summary>
    /// Name and version of a piece of software taking part in a session (the Connect application,
    /// BelviLix, the platform), as the runtime info and reports carry it.
    /// </summary>
    public class SoftwareInfo
    {
        public string Name { get; set; }

        public Version Version { get; set; }

        public override string ToString() => $"{Name} {Version}";
    }
}
