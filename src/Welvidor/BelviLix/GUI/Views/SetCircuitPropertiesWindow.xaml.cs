using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SetCircuitPropertiesWindow.xaml
  /// </summary>
  public partial class SetCircuitPropertiesWindow : WindowBase
  {
    /// <summary>
    /// Window for setting circuit properties.
    /// </summary>
    public SetCircuitPropertiesWindow()
    {
      InitializeComponent();
    }
  }
}
