using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ManageRIWindow.xaml
    /// </summary>
    public partial class ManageRIWindow : ModelessWindowBase
    {
        #region Fields

        /// <summary>
        /// Remembers the last sorted header so a repeat click toggles direction and a new header
        /// starts ascending.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked;
        private ListSortDirection lastDirection;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ManageRIWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Action that shows the referred instances selected in the list view.
        /// </summary>
        public Action<Object> ShowCurrentRIElementAction { get; set; }

        #endregion

        #region Event handling

        /// <summary>
        /// Event handling for listview header click event (column sorting)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ListViewRIs_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            // Padding headers fill the space past the last column and have no column to sort.
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;
                if (headerClicked != lastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    if (lastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }

                // The sort key is read from the Tag of the column's Header, which must itself be a
                // GridViewColumnHeader; any other header type makes col null.
                GridViewColumnHeader col = headerClicked.Column.Header as GridViewColumnHeader;
                string sortBy = col.Tag != null ? col.Tag.ToString() : null;
                // A column without a Tag is not sortable, and the remembered header and direction
                // stay unchanged so the next toggle stays consistent.
                if (!string.IsNullOrEmpty(sortBy))
                {
                    this.SortListView(sortBy, direction);
                    this.lastHeaderClicked = headerClicked;
                    this.lastDirection = direction;
                }
            }
        }

        /// <summary>
        /// Mouse double click on a listview item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnListViewRIsItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.ShowCurrentRIElementAction != null)
            {
                this.ShowCurrentRIElementAction(null);    // No specific RI object is selected. Referred instances that are selected in the listview will be shown.
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sorts list view items based on a tag and a direction.
        /// </summary>
        /// <param name="sortBy"></param>
        /// <param name="direction"></param>
        private void SortListView(string sortBy, ListSortDirection direction)
        {
            // Sorting is done by the view model; if DataContext does not implement IRevSortable
            // the click does nothing.
            IRevSortable sortableModel = this.DataContext as IRevSortable;
            if (sortableModel != null)
            {
                sortableModel.Sort(sortBy, direction);
            }
        }
        #endregion

        /// <summary>
        /// "Select all" button click
        /// </summary>
        private void OnClickSelectAllButton(object sender, RoutedEventArgs e)
        {
            // Ignored before the window is loaded, when the list view may not yet be ready.
            if (IsLoaded)
            {
                this.listViewRIs.SelectAll();
            }
        }

        /// <summary>
        /// "Clear selection" button click
        /// </summary>
        private void OnClickClearSelectionButton(object sender, RoutedEventArgs e)
        {
            if (IsLoaded)
            {
                // Index -1 clears the whole extended selection.
                this.listViewRIs.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Sets focus to ListBox when window IsVisible changes
        /// </summary>
        private void DetailedFilterListBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = sender as UIElement;
            // Checks Visibility, not the new IsVisible value, so it runs whenever the element is
            // set to Visible.
            if (element.Visibility == Visibility.Visible)
            {
                ListBox listBox = StaticDialogUtils.FindLogicalChild<ListBox>(element as DependencyObject);
                if (listBox != null)
                {
                    // Focuses the first item container found so keyboard navigation works
                    // immediately in the list.
                    ListBoxItem lbi = StaticDialogUtils.FindVisualChild<ListBoxItem>(listBox);
                    if (lbi != null)
                    {
                        lbi.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Checking checkbox checked event will allow the item to be selected too.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnActiveCheckboxCheckedChange(object sender, RoutedEventArgs e)
        {
            // It is convinient to check check-box and get the item selected on the fly. This will "force" it to be done.
            ListBoxItem listBoxItem = StaticDialogUtils.FindVisualParent<ListBoxItem>(sender as DependencyObject);
            if (listBoxItem != null)
            {
                // Checking a checkbox also selects its row, so check state and selection do not
                // drift apart.
                listBoxItem.IsSelected = true;
            }
        }
    }
}
