/*
 * Code-behind for a control with a bindable item width; double-clicking an item in its list
 * accepts and closes the enclosing dialog.
 */
using System.Windows;
using System.Windows.Input;


using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class FilterRuleContentUC
    {
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        /// <summary>
        /// ItemWidth reads 200.0 until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(double), typeof(FilterRuleContentUC),
                new UIPropertyMetadata(200.0));

        public FilterRuleContentUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without a Window ancestor nothing happens; setting DialogResult throws unless the window
        /// was opened with ShowDialog.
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
