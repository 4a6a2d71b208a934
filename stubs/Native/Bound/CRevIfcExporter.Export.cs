// Stand-in for the native engine's IFC writer entry of CRevIfcExporter; it writes no IFC file (the engine's writer is not here), exports nothing and logs nothing.

namespace Welvidor.BelviLix
{
    public partial class CRevIfcExporter
    {
        /// <summary>
        /// Runs the engine's IFC export for the configuration, of the held elements unless
        /// exportAll. With no engine nothing is written: the log is left empty and 0 returned.
        /// </summary>
        private unsafe int doExport(CIfcExportConfiguration* conf, bool exportAll)
        {
            m_ifcLog.Clear();
            return 0;
        }
    }
}
