/*
 * Code-behind for a list control in which each row has an action image that toggles items between
 * active and inactive. A left press on an image sets a flag, and the release acts only while that
 * flag is still set. The release toggles either the clicked unselected row alone or every selected
 * row, then clears the selection. A helper grid's width follows the ListView's ActualWidth through
 * a converter from the resources, and RefreshLayout makes unbound GridView columns auto-size
 * again.
 */
using Welvidor.BelviLix.GUI.Conversion;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for QuickSelectionListUC.xaml
  /// </summary>
  public partial class QuickSelectionListUC
  {
    /// <summary>
    /// Set by a left press on an action image and cleared when the pointer leaves any action image,
    /// so a release counts only if the click began on an image and stayed on it.
    /// </summary>
    private bool listItemPressedDown;

    #region Dependency properties

    /// <summary>
    /// Set to true when the pointer enters the action image of a selected row, and to false when it
    /// leaves that image or after a click action completes.
    /// </summary>
    public static readonly DependencyProperty SelectedItemHoveredProperty = DependencyProperty.Register("SelectedItemHovered",
                                                                       typeof(bool),
                                                                       typeof(QuickSelectionListUC),
                                                                       new PropertyMetadata(false));

    public static readonly DependencyProperty ActionImagePathProperty = DependencyProperty.Register("ActionImagePath",
                                                                       typeof(string),
                                                                       typeof(QuickSelectionListUC),
                                                                       new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly",
      typeof(bool),
      typeof(QuickSelectionListUC),
      new PropertyMetadata(false));

    #endregion Dependency properties

    /// <summary>
    /// This is set for checkbox ListView
    /// </summary>
    public bool IsReadOnly
    {
      get => (bool)GetValue(IsReadOnlyProperty);
      set => SetValue(IsReadOnlyProperty, value);
    }

    public QuickSelectionListUC()
    {
      InitializeComponent();
      // Replaces the empty default of ActionImagePath, so every instance starts with the arrow
      // image.
      ActionImagePath = "../../Images/arrow_24x24.png";
      // Must follow InitializeComponent, because it reads the converter from Resources and uses
      // the named theListView and helperGrid.
      CreateListViewHelperGridWidthBindings();
      listItemPressedDown = false;
    }

    public bool SelectedItemHovered
    {
      get => (bool)GetValue(SelectedItemHoveredProperty);
      set => SetValue(SelectedItemHoveredProperty, value);
    }

    public string ActionImagePath
    {
      get => (string)GetValue(ActionImagePathProperty);
      set => SetValue(ActionImagePathProperty, value);
    }

    /// <summary>
    /// Optionally refreshes the item views, then auto-sizes the columns again, then forces a
    /// measure and arrange at unconstrained size so the new widths take effect at once.
    /// </summary>
    public void RefreshLayout(bool refreshItems)
    {
      if (refreshItems && theListView.Items != null) theListView.Items.Refresh();

      // Recalculate column sizes
      AutoAdjustColumnSizes(theListView.View as GridView);

      theListView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      theListView.Arrange(new Rect(theListView.DesiredSize));
      theListView.Refresh();
    }

    /// <summary>
    /// Sets all column sizes to be NaN and checks for invalid column sizes.
    /// </summary>
    /// <param name="grv"></param>
    private static void AutoAdjustColumnSizes(GridView grv)
    {
      // A View that is not a GridView arrives here as null, so only GridView layouts are resized.
      if (grv == null) return;
      foreach (GridViewColumn column in grv.Columns)
      {
        BindingExpression be = BindingOperations.GetBindingExpression(column, GridViewColumn.WidthProperty);
        // A column with a bound Width is left to its binding.
        if (be != null) continue;
        // Must check this, otherwise column width has wrong values.
        if (double.IsNaN(column.Width))
        {
          // An auto-sized column already has Width NaN, and assigning NaN again would change
          // nothing, so its ActualWidth is written first to force a real change before the reset.
          column.Width = column.ActualWidth;
        }
        // Restore column auto-sizing
        column.Width = double.NaN;
      }
    }

    /// <summary>
    /// Create ListView helper grid width bindings.
    /// Helper grid is used for extra column which is added for ListViewItem hover action.
    /// </summary>
    private void CreateListViewHelperGridWidthBindings()
    {
      // Get ValueConverter from resources
      CRevListViewActualWidthConverter ListViewWidthConv = Resources["listWidthConv"] as CRevListViewActualWidthConverter;
      // Pass ListView to converter
      ListViewWidthConv.ListViewObject = theListView;
      // Create actual width binding
      Binding listWitdhBind = new Binding("ActualWidth");
      // Set the ListView to be the source of ActualWidth
      listWitdhBind.Source = theListView;
      // Add the width conerter to binding
      listWitdhBind.Converter = ListViewWidthConv;
      // Change UpdateSourceTrigger
      listWitdhBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      // Bind Grid width to ListView
      helperGrid.SetBinding(WidthProperty, listWitdhBind);
    }

    private void OnActionImage_MouseEnter(object sender, MouseEventArgs e)
    {
      // Only Image senders are handled; the hover flag changes only for rows that are selected.
      if (!(sender is Image img)) return;

      // Indicate selected SimpleItemVm
      if (
        StaticDialogUtils.FindVisualParent<ListViewItem>(img) is { } element
        && element.IsSelected
      )
      {
        SelectedItemHovered = true;
      }
    }

    private void OnActionImage_MouseLeave(object sender, MouseEventArgs e)
    {
      if (!(sender is Image img)) return;

      // Indicate selected SimpleItemVm
      if (
        StaticDialogUtils.FindVisualParent<ListViewItem>(img) is { } element
        && element.IsSelected
      )
      {
        SelectedItemHovered = false;
      }
      // Leaving the image cancels a pending click even on an unselected row.
      listItemPressedDown = false;
    }

    private void OnActionImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      if (!(sender is Image)) return;
      if (!listItemPressedDown) return;

      var selectedItems = new List<object>();
      // The selection is copied before any item is changed, so the later deselection does not
      // alter what the loop visits.
      if (theListView.SelectedItems != null) selectedItems.AddRange(theListView.SelectedItems.Cast<object>());

      // Find ListViewItem 
      var img = sender as Image;
      var listViewItem = StaticDialogUtils.FindVisualParent<ListViewItem>(img);
      SimpleItemVM itemVM = null;
      var bActionForHoveredItem = false;

      if (listViewItem != null)
      {
        // For a selected row, itemVM stays null and the selected items are toggled instead.
        // Example: with A and B selected, a click on C's image toggles only C and clears A, B and
        // C; a click on A's image toggles both A and B.
        itemVM = listViewItem.IsSelected ? null : listViewItem.DataContext as SimpleItemVM;
        if (itemVM != null)
        {
          itemVM.IsActive = !itemVM.IsActive;
          selectedItems.Add(itemVM);
          bActionForHoveredItem = true;
        }
      }

      // Set all SimpleItemVm items to false
      foreach (var ob in selectedItems)
      {
        if (ob is not SimpleItemVM theItem) continue;

        theItem.IsSelected = false;
        // IsActive is toggled for the selected items only when the click was on a selected row;
        // otherwise the hovered item has already been toggled.
        if (!bActionForHoveredItem) theItem.IsActive = !theItem.IsActive;
      }

      // Deselect selected items
      theListView.SelectedIndex = -1;
      SelectedItemHovered = false;
    }

    private void OnActionImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Marking the press handled keeps containing elements such as the ListViewItem from also
      // handling it.
      listItemPressedDown = true;
      e.Handled = true;
    }
  }
}
