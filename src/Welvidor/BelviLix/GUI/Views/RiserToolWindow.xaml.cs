using Welvidor.WPFAPI.Views.Utils;
using System.Windows.Controls;
using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for RiserToolWindow.xaml
	/// </summary>
	public partial class RiserToolWindow : WindowBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RiserToolWindow()
		{
			// Builds the riser tool controls from XAML; there is no extra setup here.
			InitializeComponent();
		}
	}
}
