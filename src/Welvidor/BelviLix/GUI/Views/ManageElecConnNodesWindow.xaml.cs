/*
 * Window with two constructors; the one taking a native callback also assigns it to
 * ModalDialogManager.ExternalUICallback after loading the markup.
 */
using System;
using System.Windows;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class ManageElecConnNodesWindow : WindowBase
	{
		public ManageElecConnNodesWindow()
		{
			InitializeComponent();
		}

		public ManageElecConnNodesWindow(Func<nint, object, int> nativeExec)
		{
			InitializeComponent();
			ModalDialogManager.ExternalUICallback = nativeExec;
		}
	}
}
