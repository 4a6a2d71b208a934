/*
 * Item selection control in which double-clicking a list row confirms the enclosing dialog, as if
 * OK had been pressed.
 */
using Welvidor.WPFAPI.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CheckBox = System.Windows.Controls.CheckBox;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for ItemSelectionUC.xaml
  /// </summary>
  public partial class ItemSelectionUC
  {
    public ItemSelectionUC()
    {
      InitializeComponent();
    }

    private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      var wnd = StaticDialogUtils.FindVisualParent<Window>(this);
      if (wnd != null)
      {
        // This acts only when the control sits inside a Window: it sets DialogResult, runs the OK
        // button's command and then closes the window.
        wnd.DialogResult = true;
        ButtonOK.Command.Execute(null);
        wnd.Close();
      }
    }
  }
}
