using Autodesk.Revit.DB;
using Microsoft.Win32;
using Welvidor;
using Welvidor.BelviLix.CommandLibrary;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.MEPRebuild;
using Welvidor.BelviLix.MEPRebuild.Data;
using Welvidor.BelviLix.MEPRebuild.ExtraData;
using Welvidor.BelviLix.RebuildCommand.ToolTipUC;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using PmResources;
using System.Windows;
using System.Windows.Controls;
using static Welvidor.BelviLix.MEPRebuild.Data.RoomInfo;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SpaceValidationWindow.xaml
  /// </summary>
  public partial class SpaceValidationWindow : WindowBase
  {
    /// <summary>
    /// Its export button is routed to the base OK handler, so export confirms the dialog the same
    /// way OK does.
    /// </summary>
    public SpaceValidationWindow()
    {
      InitializeComponent();
    }
  }
}
