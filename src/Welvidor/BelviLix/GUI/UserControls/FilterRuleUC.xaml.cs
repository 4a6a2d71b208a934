/*
 * Code-behind for a user control; double-clicking an item in its list accepts and closes the
 * dialog that hosts it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class FilterRuleUC : UserControl
    {
        public FilterRuleUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult needs a window opened with ShowDialog, or WPF throws; outside any
        /// Window the click is ignored.
        /// </summary>
        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Window? window = StaticDialogUtils.FindVisualParent<Window>(this);
            if (window != null)
            {
                window.DialogResult = true;
                window.Close();
            }
        }
    }
}
