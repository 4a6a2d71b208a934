/*
 * Holds a single lazily created instance that owns a GetObjectStatuses object. Status queries on a
 * document are forwarded to that object, and the null-document case is skipped. init hands the
 * same object to StaticDatas.SetInterfaces as the only item in a list. The getter is exposed
 * read-only so that other code shares the same object.
 */
using BelviLix.Clash.Interop;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.ClashInterop;

namespace Welvidor.BelviLix
{
  public class CRevClashInterop
  {
    private static CRevClashInterop sm_instance = null;
    private GetObjectStatuses m_objectStatusGetter = null;

    private CRevClashInterop()
    {
      m_objectStatusGetter = new GetObjectStatuses();

    }

    public static CRevClashInterop instance()
    {
      // The instance is created on the first call and reused on every later call.
      if (sm_instance == null)
      {
        sm_instance = new CRevClashInterop();
      }

      return sm_instance;
    }

    public void getObjectStatuses( Document doc )
    {
      // A null document is ignored, with no call and no error.
      if (doc != null)
      {
        m_objectStatusGetter.GetAllObjectStatus(doc);
      }

      GC.KeepAlive(this);
    }

    public void getObjectStatus( Document doc, string name )
    {
      if (doc != null)
      {
        m_objectStatusGetter.GetObjectStatus(doc, name);
      }
      
      GC.KeepAlive(this);
    }

    public void init()
    {
      List<Object> interfaces = null;
      interfaces = new List<Object>();
      interfaces.Add(m_objectStatusGetter);

      // The registered list holds only the status getter, the same object that the forwarding
      // methods and objectStatusGetter use.
      StaticDatas.SetInterfaces(interfaces);

      GC.KeepAlive(this);

    }

    public GetObjectStatuses objectStatusGetter
    {
      get
      {
        return m_objectStatusGetter;
      }
    }


  }
}
