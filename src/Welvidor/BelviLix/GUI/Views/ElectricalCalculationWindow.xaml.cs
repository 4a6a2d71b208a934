/*
 * Code-behind for a dialog window that turns HeaderHoverHelper on when the pointer enters and off
 * when it leaves.
 */
using System.Windows;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Input;


namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for ElectricalCalculationWindow.xaml
	/// </summary>
	public partial class ElectricalCalculationWindow : WindowBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ElectricalCalculationWindow()
		{
			InitializeComponent();
		}

		private void OnMouseEnter(object sender, MouseEventArgs e)
		{
			HeaderHoverHelper.IsEnabled = true;

		}

		private void OnMouseLeave(object sender, MouseEventArgs e)
		{
			// Leaving does not disable the helper while the pointer is still over myExpander.
			if(!myExpander.IsMouseOver)
         {
				HeaderHoverHelper.IsEnabled = false;
			}
		}
	}
}
