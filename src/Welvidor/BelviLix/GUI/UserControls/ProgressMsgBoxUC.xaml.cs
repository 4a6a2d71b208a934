using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for ProgressMsgBoxUC.xaml
  /// </summary>
  public partial class ProgressMsgBoxUC : UserControl {
    /// <summary>
    /// Loads the empty grid declared in the XAML.
    /// </summary>
    public ProgressMsgBoxUC() {
      InitializeComponent();
    }
  }
}
