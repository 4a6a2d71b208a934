/*
 * Code-behind for a dialog whose SelectAll handler selects the whole text of a text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class HeatingCoolingConnectionNodeWindow : WindowBase
	{
		public HeatingCoolingConnectionNodeWindow()
		{
			InitializeComponent();
		}

		private void SelectAll( Object sender, RoutedEventArgs e )
		{
			TextBox tb = e.OriginalSource as TextBox;
			// Events from anything but a TextBox are left unhandled, so they keep routing.
			if (tb != null)
			{
				tb.SelectAll();
				e.Handled = true;
			}
		}
	}
}
