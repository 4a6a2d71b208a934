using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for PipeDeviceOptionsUC.xaml
  /// </summary>
  public partial class PipeDeviceOptionsUC : UserControl {
    /// <summary>
    /// Loads the empty grid declared in the XAML.
    /// </summary>
    public PipeDeviceOptionsUC() {
      InitializeComponent();
    }
  }
}
