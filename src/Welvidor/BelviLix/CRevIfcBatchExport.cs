/*
 * Keeps one main batch log per object, created together with it and reachable only from derived
 * classes. The protected constructor stops outside code from calling new directly.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Exceptions;


namespace Welvidor.BelviLix
{
    public class CRevIfcBatchExport
    {
        private static CRevIfcBatchExport sm_instance;
        private CRevFailureEventHandler m_errorHandler;
        private CRevIFCBatchLog m_mainLog = new CRevIFCBatchLog();

        protected CRevIfcBatchExport()
        {
        }

        protected CRevIFCBatchLog mainLog
        {
            get { return m_mainLog; }
        }
    }
}
