/*
 * Holds a wall, a related family instance, the instance's origin and a curve array, and exposes
 * the wall and the instance read-only. Dispose runs Dispose(true), which calls cleanup, then
 * suppresses finalization.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Welvidor.BelviLix
{
  public partial class CRevWallOpening : IDisposable
  {
    private Wall m_wall;
    private FamilyInstance m_instance;
    private XYZ m_instanceOrgin;
    private CurveArray m_curveArray;

    public Wall wall
    {
      get { return this.m_wall; }
    }

    public FamilyInstance relatedInstance
    {
      get { return this.m_instance; }
    }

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
