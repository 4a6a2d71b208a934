/*
 * Modeless window whose code handles left double-clicks on list view items, passing each clicked
 * item's content to a zoom method on the DataContext.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using PmResources;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class UpdateSchematicDiagramWindow : ModelessWindowBase
    {
        public UpdateSchematicDiagramWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ignores senders other than ListViewItem and non-left buttons; the zoom call is bound at
        /// runtime, so the DataContext must expose ZoomToChangedElement.
        /// </summary>
        private void ChangedItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListViewItem)) return;

            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            ((dynamic)DataContext).ZoomToChangedElement(((dynamic)e.Source).Content);
        }

        /// <summary>
        /// Same filtering as above, but routes the item to ZoomToErrorElement.
        /// </summary>
        private void ErrorItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListViewItem)) return;

            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            ((dynamic)DataContext).ZoomToErrorElement(((dynamic)e.Source).Content);
        }
    }
}
