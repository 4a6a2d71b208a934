using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for SelectTreeItemUC.xaml
  /// </summary>
  public partial class SelectTreeItemUC
  {
    public SelectTreeItemUC()
    {
      // tvSelectTreeItem is declared public in the markup, so callers reach the tree directly.
      InitializeComponent();
    }
  }
}
