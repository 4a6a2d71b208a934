using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for SheetManagerSettingsUC.xaml
  /// </summary>
  public partial class SheetManagerSettingsUC
  {
    public SheetManagerSettingsUC()
    {
      // Only loads the markup; no handlers are wired in code here.
      InitializeComponent();
    }
  }
}
