using System.Windows;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for SelectionAreaWindow.xaml
	/// </summary>
	public partial class SelectionAreaWindow : WindowBase
	{
		/// <summary>
		/// Selection area dialog that is defined entirely in its XAML.
		/// </summary>
		public SelectionAreaWindow()
		{
			InitializeComponent();
		}
	}
}
