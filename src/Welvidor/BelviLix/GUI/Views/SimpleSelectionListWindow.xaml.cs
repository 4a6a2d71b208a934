/*
 * Code-behind for a list selection window in which double-clicking an item does the same as
 * pressing its OK button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for SimpleSelectionListWindow.xaml
    /// </summary>
    public partial class SimpleSelectionListWindow : WindowBase
    {
        public SimpleSelectionListWindow() : base()
        {
            InitializeComponent();
        }

        #region event handlers
        /// <summary>
        /// Acts only when the event source is a ListBoxItem, so double-clicks elsewhere in the
        /// window do nothing, and it also does nothing when no child named buttonOK is found.
        /// </summary>
        private void OnListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is ListBoxItem)
            {
                ListBoxItem lbi = e.Source as ListBoxItem;
                Button okButton = StaticDialogUtils.FindVisualChild<Button>(this, "buttonOK");
                if (okButton != null)
                {
                    // The clicked ListBoxItem is passed as the command parameter, and the command
                    // runs before OkClicked is called.
                    okButton.Command.Execute(lbi);
                    this.OkClicked();
                }
            }
        }
        #endregion

        #region Internal methods

        #endregion

        #region private methods

        #endregion
    }
}
