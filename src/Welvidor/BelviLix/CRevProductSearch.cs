/*
 * Owns a native product search and product array behind the IDisposable pattern. Disposing
 * explicitly calls releaseResources and suppresses finalization, while a false disposing argument
 * releases nothing here.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitCommonUtils;
using UIOperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace Welvidor.BelviLix;

public partial class CRevProductSearch : IRevProductSearch, IDisposable
{
    private CRevProductSource m_productSource;

    private unsafe CQpdProductSearch* m_productSearch;

    private unsafe CPrjProductArray* m_productArray;

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            releaseResources();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
