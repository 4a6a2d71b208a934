using System.Windows;

namespace BelviLix.Plugins.Features1.UI.Views.ViewManager
{
	/// <summary>
	/// Interaction Logic For View Manager Main Window
	/// </summary>
	public partial class WinViewManagerMain : Window
	{
		public WinViewManagerMain()
		{
			// Loads the markup: a tab per view model of the data context the opener sets.
			InitializeComponent();
		}
	}
}
