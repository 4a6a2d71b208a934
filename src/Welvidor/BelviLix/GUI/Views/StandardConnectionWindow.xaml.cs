/*
 * Hosts a supplied user control in the preview area of a modeless window and resizes the window as
 * that preview expands or collapses; the constructor collapses it first.
 */
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for StandardConnectionWindow.xaml
  /// </summary>
  public partial class StandardConnectionWindow : ModelessWindowBase, IRevUserControlHost
  {
    private static readonly double CollpasedMinWidth = 280;
    private static readonly double ExpandedMinWidth = 520;

    public StandardConnectionWindow()
    {
      InitializeComponent();
      SetExpanded(false);
    }

    public void SetUserControl(UserControl userControl)
    {
      this.previewUC.PreviewControl = userControl;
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
      // Collapsed pins the width at 280, since min and max match; expanded starts at 520 and may
      // grow without limit.
      MaxWidth = expanded ? double.PositiveInfinity : CollpasedMinWidth;
      Width = expanded ? ExpandedMinWidth : double.NaN;
    }
  }
}
