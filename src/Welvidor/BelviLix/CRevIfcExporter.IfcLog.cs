using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevIfcExporter
    {
        /// <summary>The lines the IFC writer logged in the last export, in order.</summary>
        private readonly List<string> m_ifcLog = new List<string>();

        /// <summary>A copy of the last export's log lines; empty when nothing was logged.</summary>
        public List<string> ifcLogToStringList()
        {
            return new List<string>(m_ifcLog);
        }
    }
}
