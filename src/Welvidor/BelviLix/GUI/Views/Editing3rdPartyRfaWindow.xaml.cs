/*
 * Code-behind for a WindowBase-derived window whose only logic is the constructor loading the
 * layout defined in its XAML.
 */
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using PmResources;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for Editing3rdPartyRfaWindow.xaml
  /// </summary>
  public partial class Editing3rdPartyRfaWindow : WindowBase
  {
    public Editing3rdPartyRfaWindow()
    {
      InitializeComponent();
    }
  }
}
