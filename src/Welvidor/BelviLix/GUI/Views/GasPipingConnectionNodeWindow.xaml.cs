/*
 * Window whose SelectAll handler selects the whole text of a TextBox that raised the routed event
 * and marks the event handled.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class GasPipingConnectionNodeWindow : WindowBase
	{
		public GasPipingConnectionNodeWindow()
		{
			InitializeComponent();
		}

		private void SelectAll(object sender, RoutedEventArgs e)
		{
			if (e.OriginalSource is TextBox tBox)
			{
				tBox.SelectAll();
				e.Handled = true;
			}
		}
	}
}
