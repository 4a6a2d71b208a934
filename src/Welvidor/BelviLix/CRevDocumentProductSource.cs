/*
 * Product source for the products already held in the open document: it reports itself read-only
 * and serves the project of the document's virtual data. Its name is set to the localized project
 * label, which isProjectSource compares against.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix;

public class CRevDocumentProductSource : CRevProductSource
{
    public override bool @readonly
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            // Products in the document are never edited through this source.
            bool result = true;
            return result;
        }
    }

    public override unsafe CMrvProject* mrv
    {
        get
        {
            CMrvProject* project = m_rdocument.virtualData.project;
            GC.KeepAlive(this);
            CMrvProject* result = project;
            return result;
        }
    }

    public CRevDocumentProductSource(CRevDocument rDoc)
        : base(rDoc)
    {
        name = projectSourceName;
        GC.KeepAlive(this);
    }
}
