using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for SetCircuitPropertiesUC.xaml
  /// </summary>
  public partial class SetCircuitPropertiesUC
  {
    public SetCircuitPropertiesUC()
    {
      // Only loads the markup; no handlers are wired in code here.
      InitializeComponent();
    }
  }
}
