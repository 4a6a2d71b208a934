/*
 * Code-behind for a WPF user control that only loads its XAML layout; its behavior is defined in
 * the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls {
  /// <summary>
  /// Interaction logic for ProductAttachmentsDataGridUC.xaml
  /// </summary>
  public partial class ProductAttachmentsDataGridUC : UserControl {
    public ProductAttachmentsDataGridUC() {
      InitializeComponent();
    }
  }
}
