/*
 * Code-behind for a filterable window that sets the height of an information row when loading. It
 * also runs an edit command when a tree item without children is double-clicked.
 */
using Welvidor.BelviLix.GUI.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class ClassificationWindow : CRevFilterableWindow
    {
        public ClassificationWindow() : base()
        {
            InitializeComponent();

            // The height is chosen once, at load: 220 units when ScrollDetails2 is visible and 150
            // otherwise. Later visibility changes do not resize the row.
            Loaded += (a, b) =>
            {
                if (classifInfoPanel.ScrollDetails2.Visibility == Visibility.Visible)
                    InfoRow.Height = new GridLength(220);
                else
                    InfoRow.Height = new GridLength(150);
            };

        }
        protected void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is System.Windows.Controls.TreeViewItem)
            {
                TreeViewItem item = e.Source as System.Windows.Controls.TreeViewItem;
                // Items with children return here, so a double-click on them only does the tree's
                // default handling. Leaf items, and sources that are not tree items, go on to the
                // edit command.
                if (item.Items.Count > 0)
                    return;
            }
            // The edit command runs only if the button is found, has a bound command, and that
            // command reports CanExecute for a null parameter.
            var obj = FindName("editButton");
            if (obj != null)
            {
                var button = obj as System.Windows.Controls.Button;
                if (button.Command != null && button.Command.CanExecute(null))
                    button.Command.Execute(null);
            }

        }
    }
}
