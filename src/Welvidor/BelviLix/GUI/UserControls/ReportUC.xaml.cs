using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for ReportUC.xaml
  /// </summary>
  public partial class ReportUC
  {
    public ReportUC()
    {
      // Only loads the markup; no handlers are wired in code here.
      InitializeComponent();
    }
  }
}
