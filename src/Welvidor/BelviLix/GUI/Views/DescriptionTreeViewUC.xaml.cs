/*
 * Tree control code-behind that makes a right-click select the tree item under the pointer and
 * forwards a double-click on a selected item to subscribers of TreeItemDoubleClicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for DescriptionTreeViewUC.xaml
    /// </summary>
    public partial class DescriptionTreeViewUC : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DescriptionTreeViewUC()
        {
            InitializeComponent();
        }
        public event MouseButtonEventHandler TreeItemDoubleClicked; //The DoubleClick
        protected void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click usually lands on a text or border element inside the item, so the search
            // walks up from there to the enclosing TreeViewItem.
            TreeViewItem treeViewItem =
                StaticDialogUtils.FindVisualParentThroughVisualOrLogical<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                // Marking the press handled keeps it from routing on to handlers that skip handled
                // events.
                e.Handled = true;
            }
        }

        // When Double click event is fired
        protected void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is TreeViewItem)
            {
                TreeViewItem tvi = e.Source as TreeViewItem;
                // Selection is required because the click selects only the innermost item, so
                // ancestor items that also see the double-click are filtered out.
                if (tvi != null && tvi.IsSelected && TreeItemDoubleClicked != null)
                {
                    TreeItemDoubleClicked(sender, e);
                }
            }
        }
    }
}
