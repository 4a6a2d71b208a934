/*
 * Manages list behaviour in the circuit selection window. It auto-sizes the GridView columns,
 * shows per-row numbering buttons while the mouse is over a row, and runs the set command on a
 * double-click. When a tab is picked, it scrolls the selected items into view. Only the
 * constructor that takes a native callback creates the DispatcherTimer, so delayed column resizing
 * happens only in windows built that way. Columns are resized at once when the list changes size,
 * and through the one-shot timer after a binding target update.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SelectCircuitWindow.xaml
    /// </summary>
    public partial class SelectCircuitWindow : WindowBase   
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, which makes RefreshLayoutDelayed
        /// a no-op.
        /// </summary>
        private DispatcherTimer timer;

        public SelectCircuitWindow()
        {
            InitializeComponent();
        }

        public SelectCircuitWindow(Func<IntPtr, object, int> nativeExec)
        {
            InitializeComponent();
            // Hands the native callback to ModalDialogManager before the resize timer is set up.
            ModalDialogManager.ExternalUICallback = nativeExec;

            // Window will freeze for unknown reason (usually by Window_SizeChanged event)
            //  so we need a delay to sync to ui where necessary
            timer = new DispatcherTimer();
            timer.Tick += (s, e) =>
            {
                // Disabling the timer on its first tick makes it one-shot, and it also lets
                // RefreshLayoutDelayed accept the next request.
                timer.IsEnabled = false;
                AutoSizeColumns();
            };
        }

        public void RefreshLayoutDelayed(int mseconds)
        {
            // Requests made while a tick is pending are dropped. For example, several calls within
            // 300 ms give one resize, 300 ms after the first call.
            if( timer != null && !timer.IsEnabled )
            {
                // The argument is in milliseconds; 300 gives a 0.3 second delay.
                timer.Interval = new TimeSpan(0, 0, 0, 0, mseconds);
                timer.Start();
            }
        }

        public void AutoSizeColumns()
        {
            
            if (listViewCircuits.View is GridView gridView)
            {
                foreach (var column in gridView.Columns)
                {
                    // Setting NaN on a column already at NaN is not a change. So the column is
                    // first fixed to its rendered ActualWidth, and the following NaN makes it fit
                    // its current content again.
                    if (Double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;

                    }
                    column.Width = Double.NaN;
                }
            }
        }


        private void ListViewCircuits_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AutoSizeColumns();
        }

        private void ListViewCircuits_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // A burst of target updates becomes a single resize, because RefreshLayoutDelayed
            // ignores calls while the timer runs.
            RefreshLayoutDelayed(300);
        }


        private void OnListViewItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover buttons are looked up inside the row's visual tree, so only ListViewItem
            // senders can be handled.
            if (!(sender is ListViewItem)) return;
            SetListViewButtonVisibilities((sender as ListViewItem), Visibility.Visible);
        }

        private void OnListViewItem_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!(sender is ListViewItem)) return;
            SetListViewButtonVisibilities((sender as ListViewItem), Visibility.Hidden);
        }

        private void OnListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click activates the circuit only while the properties tab is selected, only
            // on a list row, and only with the left button.
            if (!propertiesTabItem.IsSelected) return;
            if (!(sender is ListViewItem)) return;
            if (e.ChangedButton != MouseButton.Left) return;

            // Activate circuit on doubleclick
            setButton.Command.Execute(null);
        }

        private void SetListViewButtonVisibilities(ListViewItem lvi, Visibility visibility)
        {
            // Rows without a GridViewRowPresenter descendant are left unchanged.
            GridViewRowPresenter gvrPresenter = Welvidor.WPFAPI.Utils.StaticDialogUtils.FindVisualChild<GridViewRowPresenter>(lvi);
            if (gvrPresenter == null) return;

            // For each visual child of the GridViewRowPresenter object...
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(gvrPresenter); i++)
            {
                // Retrieve the visual child object at a specified index value.
                DependencyObject dependencyObject = VisualTreeHelper.GetChild(gvrPresenter, i);

                if (dependencyObject != null)
                {
                    // If the retrieved visual child is a ContentPresenter object...
                    if (dependencyObject is ContentPresenter)
                    {
                        // Cast the visual child object to a ContentPresenter object.
                        ContentPresenter contentPresenter = dependencyObject as ContentPresenter;

                        // Retrieve the DataTemplate object of the ContentPresenter object.
                        DataTemplate itemDataTemplate = contentPresenter.ContentTemplate;

                        // FindName looks the name up in this cell's template instance, so only
                        // cells whose template defines these buttons are changed; other cells
                        // return null and are skipped.
                        Button buttonApplyNumbering = itemDataTemplate.FindName("listApplyNumberButton", contentPresenter) as Button;
                        if( buttonApplyNumbering != null)
                            buttonApplyNumbering.Visibility= visibility;

                        Button buttonClearNumbering = itemDataTemplate.FindName("listClearNumberButton", contentPresenter) as Button;
                        if (buttonClearNumbering != null)
                            buttonClearNumbering.Visibility = visibility;
                    }
                }
            }
        }


        #region EVENT_HANLDING

        /// <summary>
        /// Switching tabs preselects a linked panel and scrolls the selected rows into view.
        /// Selection changes that bubble up from the window's ListViews and combo box have a
        /// non-TabControl OriginalSource and are filtered out.
        /// </summary>
        private void OnTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignore tab changed from child tabcontrols (modal window uses tabcontol too)
            if (!(e.OriginalSource is TabControl)) return;

            // Scroll list to selected item
            TabControl tabControl = sender as TabControl;
            if (tabControl != null)
            {
                TabItem tabItemSelected = tabControl.SelectedItem as TabItem;
                if (tabItemSelected != null)
                {
                    if (tabItemSelected.Name == "linksTabItem")
                    {
                        // When the links tab opens with nothing chosen, the first panel is picked;
                        // an empty combo is left alone.
                        if(linkedPanelCombo.SelectedItem==null && !linkedPanelCombo.Items.IsEmpty)
                        {
                            linkedPanelCombo.SelectedItem = linkedPanelCombo.Items[0];
                        }

                        // Project list
                        var itemSelectedProject = listViewProjectCircuits.Items.OfType<IItemVM>().FirstOrDefault(x => x.IsSelected);
                        // Only the first selected view model is scrolled to; the result is null
                        // when nothing is selected or no item is an IItemVM.
                        if (itemSelectedProject != null)
                        {
                            listViewProjectCircuits.ScrollIntoView(itemSelectedProject);
                        }

                        // Schema list
                        var itemSelectedSchema = listViewSchemaCircuits.Items.OfType<IItemVM>().FirstOrDefault(x => x.IsSelected);
                        if (itemSelectedSchema != null)
                        {
                            listViewSchemaCircuits.ScrollIntoView(itemSelectedSchema);
                        }
                    }
                    // The tab names differ, so at most one of these two branches runs for a given
                    // selection.
                    if (tabItemSelected.Name == "propertiesTabItem")
                    {
                        // Project list
                        var itemSelectedProject = listViewCircuits.Items.OfType<IItemVM>().FirstOrDefault(x => x.IsSelected);
                        if (itemSelectedProject != null)
                        {
                            listViewCircuits.ScrollIntoView(itemSelectedProject);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
