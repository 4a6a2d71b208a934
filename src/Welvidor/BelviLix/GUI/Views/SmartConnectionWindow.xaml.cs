/*
 * Modeless window hosting a supplied user control in its preview area, with mouse-wheel scrolling
 * applied directly to its scroll viewer.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SmartConnectionWindow.xaml
  /// </summary>
  public partial class SmartConnectionWindow : ModelessWindowBase, IRevUserControlHost
  {
    public SmartConnectionWindow()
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
      // The offset moves opposite to the delta, so wheeling away from the user (positive delta)
      // scrolls toward the top.
      scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
      e.Handled = true;
    }
  }
}
