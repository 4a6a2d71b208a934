/*
 * Project tree control that, once AllowMultiSelection becomes true, hooks its inner
 * projectTreeView's SelectedItemChanged to keep a shared list of selected leaf items, adding
 * Ctrl-click and Shift-click on top of the TreeView's single selection. Re-selections run through
 * SelectionChangeActiveFunc, which sets a non-public TreeView flag by reflection around each
 * change.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ProjectTreeViewUC.xaml
    /// </summary>
    public partial class ProjectTreeViewUC : UserControl
    {
        public static readonly DependencyProperty AllowMultiSelectionProperty =
            DependencyProperty.Register("AllowMultiSelectionProperty", typeof(bool), typeof(ProjectTreeViewUC),
            new System.Windows.UIPropertyMetadata(false, OnAllowMultiSelectionChanged));

        /// <summary>
        /// Looked up once by reflection; it is null when the TreeView type has no such non-public
        /// instance property.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty = typeof(TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectTreeViewUC()
        {
            InitializeComponent();
        }

        public event MouseButtonEventHandler TreeItemDoubleClicked; //The DoubleClick

        /// <summary>
        /// Stays null until multi-selection is applied; afterwards it is the same list instance the
        /// selection handler edits, so it always reflects the latest selection.
        /// </summary>
        public List<TreeItemVM> SelectedItemList { get; private set; }

        public bool AllowMultiSelection
        {
            set { SetValue(AllowMultiSelectionProperty, value); }
            get { return (bool)GetValue(AllowMultiSelectionProperty); }
        }
        /// <summary>
        /// Sets IsSelectionChangeActive to true while func runs, then restores the earlier value,
        /// so the IsSelected changes made inside func happen while the tree considers a selection
        /// change already in progress.
        /// </summary>
        private void SelectionChangeActiveFunc(TreeView treeView, Action func)
        {
            object varBeforeAssignment = IsSelectionChangeActiveProperty.GetValue(treeView);
            IsSelectionChangeActiveProperty.SetValue(treeView, true);

            func();

            IsSelectionChangeActiveProperty.SetValue(treeView, varBeforeAssignment);
        }


        public void ApplyMultiSelection(TreeView treeView)
        {
            // Without the reflected property no handler is attached and SelectedItemList stays
            // null.
            if (IsSelectionChangeActiveProperty == null) { return; }
            // Captured by the handler below, this list outlives the call and is the only record of
            // the multi-selection.
            List<TreeItemVM> selectedItems = new List<TreeItemVM>();
            treeView.SelectedItemChanged += (s, e) =>
              {
                  TreeItemVM treeViewItem = treeView.SelectedItem as TreeItemVM;
                  if (treeViewItem == null) return;

                    // make the parent not selected
                    if (treeViewItem.Nodes.Count > 0)
                  {
                      // An item with child nodes never joins the selection: it is unselected and
                      // the remembered items are marked selected again.
                      treeViewItem.IsSelected = false;
                      SelectionChangeActiveFunc(treeView, () =>
                      {
                          selectedItems.ForEach(item => item.IsSelected = true);
                      });
                  }
                    // if you want to select one by one
                    else if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                  {
                      // A Ctrl-click keeps earlier items and adds the clicked one once; clicking
                      // an already listed item does not remove it.
                      SelectionChangeActiveFunc(treeView, () =>
                      {
                          selectedItems.ForEach(item => item.IsSelected = true);
                      });
                      if (!selectedItems.Contains(treeViewItem))
                          selectedItems.Add(treeViewItem);
                  }
                    else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                  {
                      SelectionChangeActiveFunc(treeView, () =>
                      {
                          selectedItems.ForEach(item => item.IsSelected = true);
                          if (treeViewItem.Parent != null)
                          {
                              // Fills the range between the first and last selected siblings, for
                              // example with siblings A to E, B remembered and Shift-click on E:
                              // first is 1, last is 4, so B, C, D and E become selected and
                              // listed. For a top-level item with no Parent, only the remembered
                              // items are reselected and the clicked one is not added.
                              int firstIndex = treeViewItem.Parent.Nodes.FindIndex(item => item.IsSelected);
                              int lastIndex = treeViewItem.Parent.Nodes.FindLastIndex(item => item.IsSelected);
                              if (firstIndex >= 0 && lastIndex >= 0)
                              {
                                  treeViewItem.Parent.Nodes.ForEach(item =>
                                  {
                                      if (treeViewItem.Parent.Nodes.IndexOf(item) >= firstIndex &&
                                          treeViewItem.Parent.Nodes.IndexOf(item) <= lastIndex)
                                      {
                                          item.IsSelected = true;
                                          if (!selectedItems.Contains(item))
                                              selectedItems.Add(item);
                                      }
                                  });

                              }
                          }
                      });
                  }
                  else
                  {
                      // A plain click unselects every remembered item except the clicked one, then
                      // the list is reset to hold just that item.
                      selectedItems.ForEach(item => item.IsSelected = item == treeViewItem);
                      selectedItems.Clear();
                      if (!selectedItems.Contains(treeViewItem))
                          selectedItems.Add(treeViewItem);
                  }
              };
            returnSelectedItems(selectedItems);
        }

        public List<TreeItemVM> returnSelectedItems(List<TreeItemVM> multiSelectedItems)
        {
            SelectedItemList = multiSelectedItems;
            return SelectedItemList;
        }

        public static void OnAllowMultiSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback acts only when the value becomes true, and each such change attaches
            // another handler.
            if ((bool)e.NewValue)
            {
                ProjectTreeViewUC treeView = d as ProjectTreeViewUC;
                treeView.ApplyMultiSelection(treeView.projectTreeView);
            }
        }
        /// <summary>
        /// Returns source itself when it is already a T, and null if the root is reached without a
        /// match.
        /// </summary>
        protected static T VisualUpwardSearch<T>(DependencyObject source) where T : DependencyObject
        {
            var returnVal = source as DependencyObject;
            while (returnVal != null && !(returnVal is T))
            {
                DependencyObject tempReturnVal = null;
                if (returnVal is Visual || returnVal is Visual3D)
                {
                    tempReturnVal = VisualTreeHelper.GetParent(returnVal);
                }
                if (tempReturnVal == null)
                {
                    // Elements outside the visual tree, or with no visual parent, continue the
                    // walk through their logical parent.
                    returnVal = LogicalTreeHelper.GetParent(returnVal);
                }
                else returnVal = tempReturnVal;
            }
            return returnVal as T;
        }

        protected void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                e.Handled = true;
            }
        }
        // When Double click event is fired
        protected void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is TreeViewItem)
            {
                TreeViewItem tvi = e.Source as TreeViewItem;
                // Only the selected item, which is the innermost clicked one, raises
                // TreeItemDoubleClicked, so ancestors receiving the same double-click stay silent.
                if (tvi != null && tvi.IsSelected)
                {
                    if (TreeItemDoubleClicked != null)
                    {
                        TreeItemDoubleClicked(sender, e);
                    }
                }
            }
        }
    }
}
