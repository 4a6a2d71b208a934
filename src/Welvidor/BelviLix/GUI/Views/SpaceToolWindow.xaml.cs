/*
 * Code-behind for a WindowBase-derived window that holds no logic of its own; the constructor only
 * loads the layout declared in the matching XAML.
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
  /// Interaction logic for SpaceToolWindow.xaml
  /// </summary>
  public partial class SpaceToolWindow : WindowBase
  {
    public SpaceToolWindow()
    {
      InitializeComponent();
    }
  }
}
