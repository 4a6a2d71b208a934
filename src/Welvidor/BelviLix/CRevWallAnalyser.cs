/*
 * Holds a level id and a wall and follows the dispose pattern: Dispose runs Dispose(true), which
 * calls cleanup, then suppresses finalization.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix
{
  public partial class CRevWallAnalyser : IDisposable
  {
    private ElementId m_levelId;
    private Wall m_wall;

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        cleanup();
      }
      return;
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
      return;
    }
  }
}
