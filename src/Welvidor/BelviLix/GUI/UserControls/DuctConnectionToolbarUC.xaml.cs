using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for DuctConnectionToolbarUC.xaml
  /// </summary>
  public partial class DuctConnectionToolbarUC : CRevBaseToolBarUC {
    /// <summary>
    /// Loads the horizontal stackPanel1 onto the CRevBaseToolBarUC base.
    /// </summary>
    public DuctConnectionToolbarUC() {
      InitializeComponent();
    }
  }
}
