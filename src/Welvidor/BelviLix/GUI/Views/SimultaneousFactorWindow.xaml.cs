using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SimultaneousFactorWindow.xaml
  /// </summary>
  public partial class SimultaneousFactorWindow : WindowBase
  {
    /// <summary>
    /// Window for choosing what a simultaneous factor applies to.
    /// </summary>
    public SimultaneousFactorWindow()
    {
      InitializeComponent();
    }
  }
}
