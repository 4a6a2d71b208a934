using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for SymbolSelectionUC.xaml
  /// </summary>
  public partial class SymbolSelectionUC
  {
    public SymbolSelectionUC()
    {
      // Only loads the markup; no handlers are wired in code here.
      InitializeComponent();
    }
  }
}
