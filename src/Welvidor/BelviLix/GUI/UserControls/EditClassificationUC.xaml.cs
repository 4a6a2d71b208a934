using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for EditClassificationUC.xaml
  /// </summary>
  public partial class EditClassificationUC : UserControl {
    /// <summary>
    /// Builds a two-column grid with OK in the auto-sized right column.
    /// </summary>
    public EditClassificationUC() {
      InitializeComponent();
    }
  }
}
