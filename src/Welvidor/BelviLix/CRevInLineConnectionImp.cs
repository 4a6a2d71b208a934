/*
 * In-line variant of the sprinkler connection tool with no behaviour of its own. It sets the
 * network route wizard pointer to null, and a failed construction disposes the base before the
 * exception propagates.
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
  public class CRevInLineConnectionImp : CRevSprinklerConnectionImp
  {
    
    public unsafe CRevInLineConnectionImp(UIDocument uiDdoc)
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
