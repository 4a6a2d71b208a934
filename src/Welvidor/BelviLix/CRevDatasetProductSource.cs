/*
 * Product source for the dataset project: it is writable and gets its native project from the
 * document's dataset, with its name set to the localized dataset label.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix;

public class CRevDatasetProductSource : CRevProductSource
{
    public override bool @readonly
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            // Dataset sources are editable, unlike document sources, which report true.
            bool result = false;
            return result;
        }
    }

    public override unsafe CMrvProject* mrv
    {
        get
        {
            CMrvProject* result = m_rdocument.datasetProject();
            // Keeps this wrapper reachable until the native pointer has been fetched through
            // m_rdocument.
            GC.KeepAlive(this);
            return result;
        }
    }

    public CRevDatasetProductSource(CRevDocument rDoc)
        : base(rDoc)
    {
        name = datasetSourceName;
        GC.KeepAlive(this);
    }
}
