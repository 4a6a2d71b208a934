/*
 * Refreshes the all/selected list pair of the links, sheets or schedules tab after switching to
 * it, deferring the refresh to the next layout pass through a handler that removes itself.
 */
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for ModelCleanUpWindow.xaml
  /// </summary>
  public partial class ModelCleanUpWindow : WindowBase
  {
    public ModelCleanUpWindow()
    {
      InitializeComponent();
    }

    private void OnSelectedTabChanged(object sender, SelectionChangedEventArgs e)
    {
      // Selection changes raised before the window loads are ignored, so nothing is attached
      // during startup.
      if (!IsLoaded)
      {
        return;
      }
      if (TabLinks.IsSelected || TabSheets.IsSelected || TabSchedules.IsSelected)
      {
        TabControl.LayoutUpdated += OnTabLayoutUpdated;
      }
    }

    private void OnTabLayoutUpdated(object sender, System.EventArgs e)
    {
      if (TabLinks.IsSelected)
      {
        LinkAllList.RefreshLayout(false);
        LinkSelList.RefreshLayout(false);
      }
      else if (TabSheets.IsSelected)
      {
        ViewSheetAllList.RefreshLayout(false);
        ViewSheetSelList.RefreshLayout(false);
      }
      else if (TabSchedules.IsSelected)
      {
        ShuLegdAllList.RefreshLayout(false);
        ShuLegdSelList.RefreshLayout(false);
      }
      // Unsubscribing here makes each subscription run once, not on every later layout pass.
      TabControl.LayoutUpdated -= OnTabLayoutUpdated;
    }
  }
}
