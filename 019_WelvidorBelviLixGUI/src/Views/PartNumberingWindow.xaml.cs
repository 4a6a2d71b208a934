using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.Utils;
using System.Windows;
using System.Windows.Controls;
using PMR = PmResources.GUI.BelviLix_GUI.BelviLix_WPFAPI.Views.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class PartNumberingWindow : WindowBase
	{
		/// <summary>
		/// Plain dialog for part numbering whose behaviour lives entirely in its XAML.
		/// </summary>
		public PartNumberingWindow()
		{
			InitializeComponent();
		}
	}
}
