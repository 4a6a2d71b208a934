/*
 * Window acting as an IRevUserControlHost: SetUserControl passes a caller's UserControl to the
 * PreviewControl of the previewUC element declared in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.UserControls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class RadiatorToSpaceWindow : WindowBase, IRevUserControlHost
	{
		public RadiatorToSpaceWindow()
		{
			InitializeComponent();
		}

		public void SetUserControl(UserControl userControl)
		{
			previewUC.PreviewControl = userControl;
		}
	}
}
