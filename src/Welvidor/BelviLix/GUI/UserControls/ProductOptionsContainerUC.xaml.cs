/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for ProductOptionsContainerUC.xaml
  /// </summary>
  public partial class ProductOptionsContainerUC : UserControl {
    public ProductOptionsContainerUC() {
      InitializeComponent();
    }
  }
}
