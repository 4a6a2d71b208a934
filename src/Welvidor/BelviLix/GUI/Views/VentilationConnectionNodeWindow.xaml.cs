/*
 * Code-behind for a WPF window that loads its XAML layout and, through one routed-event handler,
 * selects all text in the text box that raised the event.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor.WPFAPI.Views.UserControls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for VentilationConnectionNodeWindow.xaml
	/// </summary>
	public partial class VentilationConnectionNodeWindow : WindowBase
	{
		#region Construction

		public VentilationConnectionNodeWindow()
		{
			InitializeComponent();
		}

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // A non-TextBox OriginalSource yields null here, so the event passes on untouched.
            TextBox? tb = e.OriginalSource as TextBox;

            if (tb != null)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        #endregion
    }
}
