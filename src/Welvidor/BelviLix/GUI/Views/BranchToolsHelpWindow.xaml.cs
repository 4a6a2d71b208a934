/*
 * Modeless help window that keeps the enter/leave handler it was given at construction and can be
 * moved by pressing the left mouse button.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Welvidor.WPFAPI.Views.Interfaces;

#pragma warning disable CA1416
namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for BranchToolsHelpWindow.xaml
	/// </summary>
	public partial class BranchToolsHelpWindow : WPFAPI.Views.Utils.ModelessWindowBase
	{
		public IEnterLeaveHandler EnterLeaveHandler { get; private set; }
		public BranchToolsHelpWindow(IEnterLeaveHandler elh)
			: base()
		{
			// A null handler throws before InitializeComponent, so the property is already set
			// while the XAML content is built.
			EnterLeaveHandler = elh ?? throw new ArgumentNullException("elh");
			InitializeComponent();
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
		}
	}
}
