using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for ElectricalOptionsUC.xaml
  /// </summary>
  public partial class ElectricalOptionsUC : UserControl {
    /// <summary>
    /// Loads the empty grid declared in the XAML.
    /// </summary>
    public ElectricalOptionsUC() {
      InitializeComponent();
    }
  }
}
