/*
 * Modeless window that exposes the enter/leave handler passed to its constructor as a read-only
 * public property, then builds its XAML content.
 */
using System;
using System.Windows;

using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.WPFAPI.Views.Interfaces;
#pragma warning disable CA1416

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for EditDomesticWaterDeviceGroupWindow.xaml
	/// </summary>
	public partial class EditDomesticWaterDeviceGroupWindow : WPFAPI.Views.Utils.ModelessWindowBase
	{
		public IEnterLeaveHandler EnterLeaveHandler { get; private set; }

		public EditDomesticWaterDeviceGroupWindow(IEnterLeaveHandler elh)
			: base()
		{
			// Passing null throws here, before any content is created.
			EnterLeaveHandler = elh ?? throw new ArgumentNullException("elh");

			InitializeComponent();
		}
	}
}
