/*
 * Holds an optional list of geometry-object groups and reports whether it holds any;
 * CTestShowGeometry exposes one shared instance, created when that type is initialized.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV
{
  internal class CShowGeometry
  {
    protected List<List<GeometryObject>> m_geomObjs;

    public CShowGeometry()
    {
      m_geomObjs = null;
    }

    public bool isEmpty()
    {
      // A null list and an empty list both count as empty; m_geomObjs starts out null.
      bool returnValue = (m_geomObjs != null && m_geomObjs.Count > 0) ? false : true;
      GC.KeepAlive(this);
      return returnValue;
    }
  }  // class CShowGeometry

  internal static class CTestShowGeometry
  {
    private static CShowGeometry sm_instance = new CShowGeometry();

    public static CShowGeometry instance
    {
      get
      {
        CShowGeometry returnValue = sm_instance;
        return returnValue;
      }
    }
  }  // class CTestShowGeometry
}  // namespace Welvidor.BelviLix.POV
