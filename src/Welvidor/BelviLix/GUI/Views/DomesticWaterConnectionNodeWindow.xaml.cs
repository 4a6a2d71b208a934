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
	/// Interaction logic for DomesticWaterConnectionNodeWindow.xaml
	/// </summary>
	public partial class DomesticWaterConnectionNodeWindow : WindowBase
	{
		#region Construction

		public DomesticWaterConnectionNodeWindow()
		{
			InitializeComponent();
		}

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the element that first raised the routed event, so any nested text
            // box qualifies; other sources are left unhandled for further routing.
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
