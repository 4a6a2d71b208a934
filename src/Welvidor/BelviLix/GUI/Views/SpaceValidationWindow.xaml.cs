/*
 * Code-behind for a WindowBase-derived window with no logic of its own; its constructor just loads
 * the layout and bindings declared in the matching XAML.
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

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SpaceValidationWindow.xaml
  /// </summary>
  public partial class SpaceValidationWindow : WindowBase
  {
    public SpaceValidationWindow()
    {
      InitializeComponent();
    }
  }
}
