using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for ReportWindow.xaml
  /// </summary>
  public partial class ReportWindow : ModelessWindowBase
  {
    /// <summary>
    /// Report window, modeless so the model stays usable.
    /// </summary>
    public ReportWindow()
    {
      InitializeComponent();
    }
  }
}
