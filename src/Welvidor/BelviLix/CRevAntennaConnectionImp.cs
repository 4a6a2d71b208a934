/*
 * Antenna variant of the sprinkler connection tool that adds no behaviour of its own. It only
 * clears the network route wizard pointer, and if that step throws, the finally block disposes the
 * base before the exception leaves.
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
  public class CRevAntennaConnectionImp : CRevSprinklerConnectionImp
  {

    public unsafe CRevAntennaConnectionImp(UIDocument uiDdoc)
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
