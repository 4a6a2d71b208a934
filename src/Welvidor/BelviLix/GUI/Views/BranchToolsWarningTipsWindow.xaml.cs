/*
 * Builds a modeless window that requires an IEnterLeaveHandler and rejects null with
 * ArgumentNullException.
 */
using System;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.Views.Interfaces;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class BranchToolsWarningTipsWindow : ModelessWindowBase
	{
		public BranchToolsWarningTipsWindow(IEnterLeaveHandler elh)
		{
			if (elh == null)
				throw new ArgumentNullException("elh");

			// Set before InitializeComponent, so the property already holds the handler while the
			// markup loads.
			EnterLeaveHandler = elh;
			InitializeComponent();
		}

		public IEnterLeaveHandler EnterLeaveHandler { get; private set; }
	}
}
