/*
 * Relays events from the window's XAML to the object set as DataContext, calling its ZoomMapping
 * and SortColumn methods through dynamic dispatch, so they are resolved only at run time.
 */
using Autodesk.Revit.DB;
using Microsoft.Win32;
using Welvidor;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using PmResources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SpaceParameterUpdateWindow.xaml
  /// </summary>
  public partial class SpaceParameterUpdateWindow : WindowBase
  {
    public SpaceParameterUpdateWindow()
    {
      InitializeComponent();
    }

    protected void ZoomMapping(object sender, MouseButtonEventArgs e)
    {
      dynamic windowModel = this.DataContext;
      windowModel.ZoomMapping(sender, e);
    }

    protected void ListViewControl_Click(object sender, RoutedEventArgs e)
    {
      dynamic windowModel = this.DataContext;
      // Only clicks raised on a column header give a column; other clicks yield null and are
      // skipped.
      GridViewColumn column = (e.OriginalSource as GridViewColumnHeader)?.Column;
      if (windowModel != null && column != null)
      {
        windowModel.SortColumn(sender, column);
      }
    }
  }
}
