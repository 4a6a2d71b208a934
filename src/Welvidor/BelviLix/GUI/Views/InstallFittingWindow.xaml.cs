/*
 * Window whose constructor only loads its XAML markup through InitializeComponent.
 */
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class InstallFittingWindow : WindowBase
	{
		public InstallFittingWindow()
		{
			InitializeComponent();
		}
	}
}
