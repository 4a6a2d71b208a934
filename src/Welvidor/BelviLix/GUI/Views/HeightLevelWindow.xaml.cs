/*
 * Code-behind for a dialog window; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;


namespace Welvidor.BelviLix.GUI.Views
{
	public partial class HeightLevelWindow : WindowBase
	{
		public HeightLevelWindow()
		{
			InitializeComponent();
		}
	}
}
