/*
 * Code-behind for a WindowBase-derived window whose constructor only loads the XAML layout; all
 * other behaviour lives in markup or elsewhere.
 */
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using PmResources;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SymbolOrganizerWindow.xaml
  /// </summary>
  public partial class SymbolOrganizerWindow : Welvidor.WPFAPI.Views.Utils.WindowBase
  {
    public SymbolOrganizerWindow()
    {
      InitializeComponent();
    }
  }
}
