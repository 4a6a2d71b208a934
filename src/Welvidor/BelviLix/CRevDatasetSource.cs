/*
 * Wraps a Revit document's dataset link. The constructor resolves the CRevDocument for the
 * document and builds a DatasetDocumentReference from that document. The connection status and
 * refresh both delegate to that single reference.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Project;
using System;

namespace Welvidor.BelviLix
{
    public partial class CRevDatasetSource
    {
        private Welvidor.BelviLix.CRevDocument m_doc;
        private DatasetDocumentReference m_dsRef;

        public CRevDatasetSource(Document doc)
        {
            this.m_doc = Welvidor.BelviLix.CRevDocument.get(doc);
            this.m_dsRef = new Welvidor.BelviLix.Common.Project.DatasetDocumentReference(doc);
        }

        /// <summary>
        /// Is project's dataset connected
        /// </summary>
        public bool isConnected
        {
            get
            {
                bool isConnected = this.m_dsRef.IsConnected;
                // Keeps this wrapper reachable until the reference read above has finished.
                GC.KeepAlive(this);
                return isConnected;
            }
        }

        public DatasetDocumentReference datasetReference
        {
            get { return m_dsRef; }
        }

        public void refresh()
        {
            // Re-initializes the existing reference object rather than replacing it. Holders of
            // datasetReference therefore share the instance that Init runs on.
            this.m_dsRef.Init();
            GC.KeepAlive(this);
        }
    }
}
