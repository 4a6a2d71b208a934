/*
 * Grid variant of the sprinkler connection tool that adds nothing beyond construction. It nulls
 * the network route wizard pointer, and if construction fails partway, the base is disposed in the
 * finally block before the exception propagates.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.ViewModels.Sprinkler;
using Autodesk.Revit.UI.Selection;
using Binding = System.Windows.Data.Binding;
using System.Windows.Data;
using System.Windows;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
  public class CRevGridConnectionImp : CRevSprinklerConnectionImp
  {
    
    public unsafe CRevGridConnectionImp(UIDocument uiDdoc)
      : base(uiDdoc)
    {
      bool constructed = false;
      try
      {


        m_networkRouteWizard = null;
        constructed = true;


      }
      finally
      {
        if (!constructed)
          base.Dispose(true);
      }
    }

  }
}
