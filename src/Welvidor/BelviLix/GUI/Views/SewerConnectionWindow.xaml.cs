/*
 * Modeless window showing a supplied user control in its preview area; its width is pinned at 420
 * while the preview is collapsed and may grow from 800 when expanded, and the mouse wheel scrolls
 * its scroll viewer directly.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for SewerConnectionWindow.xaml
  /// </summary>
  public partial class SewerConnectionWindow : ModelessWindowBase, IRevUserControlHost
  {
    /// <summary>
    /// Dimensia prednastaveny minimal width tychto prvkov.
    /// </summary>
    private static readonly double CollpasedMinWidth = 420;
    private static readonly double ExpandedMinWidth = 800;

    public SewerConnectionWindow()
    {
      InitializeComponent();
      SetExpanded(false);
    }

    /// <summary>
    /// Nastavi usercontrol do pohladu
    /// </summary>
    /// <param name="userControl">Nastavovany usercontrol</param>
    public void SetUserControl(UserControl userControl)
    {
      previewUC.PreviewControl = userControl;
    }
    private void OnPreviewExpanded(object sender, RoutedEventArgs e)
    {
      SetExpanded(true);
    }

    private void OnPreviewCollapsed(object sender, RoutedEventArgs e)
    {
      SetExpanded(false);
    }

    private void SetExpanded(bool expanded)
    {
      MinWidth = expanded ? ExpandedMinWidth : CollpasedMinWidth;
      // Collapsed, equal MinWidth and MaxWidth pin the width and a NaN Width lets it size
      // automatically; expanded, Width starts at 800 with no upper limit.
      MaxWidth = expanded ? double.PositiveInfinity : CollpasedMinWidth;
      Width = expanded ? ExpandedMinWidth : double.NaN;
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      ScrollViewer scv = (ScrollViewer)sender;
      // A positive delta (wheel rolled away from the user) scrolls up; one 120 notch moves the
      // offset 120 units.
      scv.ScrollToVerticalOffset(scv.VerticalOffset - e.Delta);
      e.Handled = true;
    }
  }
}
