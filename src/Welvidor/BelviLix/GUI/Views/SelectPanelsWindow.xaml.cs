/*
 * Window whose constructor only runs InitializeComponent to load markup.
 */
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class SelectPanelsWindow : WindowBase
	{
		public SelectPanelsWindow()
		{
			InitializeComponent();
		}
	}
}
