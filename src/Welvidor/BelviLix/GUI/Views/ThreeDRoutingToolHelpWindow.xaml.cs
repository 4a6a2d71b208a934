/*
 * Modeless help window that keeps the enter/leave handler given at construction and can be dragged
 * with the left mouse button.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Welvidor.WPFAPI.Views.Interfaces;
#pragma warning disable CA1416

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for ThreeDRoutingToolHelpWindow.xaml
	/// </summary>
	public partial class ThreeDRoutingToolHelpWindow : WPFAPI.Views.Utils.ModelessWindowBase
	{
		public IEnterLeaveHandler EnterLeaveHandler { get; private set; }
		public ThreeDRoutingToolHelpWindow(IEnterLeaveHandler elh)
			: base()
		{
			EnterLeaveHandler = elh ?? throw new ArgumentNullException("elh");
			InitializeComponent();
		}

		/// <summary>
		/// DragMove works only while the left button is down, as it is in this handler.
		/// </summary>
		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
		}
	}
}
