/*
 * Window whose constructor does nothing beyond loading its XAML markup.
 */
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class PartNumberingWindow : WindowBase
	{
		public PartNumberingWindow()
		{
			InitializeComponent();
		}
	}
}
