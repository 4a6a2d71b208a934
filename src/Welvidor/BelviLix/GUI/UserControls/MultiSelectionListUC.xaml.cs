/*
 * Code-behind for the MultiSelectionListUC control, which only loads its XAML layout and adds no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using CheckBox = System.Windows.Controls.CheckBox;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for MultiSelectionListUC.xaml
  /// </summary>
  public partial class MultiSelectionListUC
  {
    public MultiSelectionListUC()
    {
      InitializeComponent();
    }
  }
}
