/*
 * Modeless window that shows a supplied user control in its preview area and scrolls its scroll
 * viewer directly by the mouse wheel.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SewerStandardConnectionWindow.xaml
  /// </summary>
  public partial class SewerStandardConnectionWindow : ModelessWindowBase, IRevUserControlHost
  {
    public SewerStandardConnectionWindow()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Nastavi usercontrol do pohladu
    /// </summary>
    /// <param name="userControl">Nastavovany usercontrol</param>
    public void SetUserControl(UserControl userControl)
    {
      previewUC.PreviewControl = userControl;
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      ScrollViewer scv = (ScrollViewer)sender;
      // Subtracting the delta scrolls up for a positive one; a notch of 120 moves the offset 120
      // units.
      scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
      e.Handled = true;
    }
  }
}
