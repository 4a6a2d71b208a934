/*
 * Window derived from WindowBase whose constructor calls the base constructor explicitly, then
 * builds the XAML content, with no other code.
 */
using System.Windows;
using System.Windows.Controls;

using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.WPFAPI.Views.Interfaces;
#pragma warning disable CA1416

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// Interaction logic for DomesticWaterDeviceGroupsWindow.xaml
	/// </summary>
	public partial class DomesticWaterDeviceGroupsWindow : WPFAPI.Views.Utils.WindowBase
	{
		public DomesticWaterDeviceGroupsWindow() : base()
		{
			InitializeComponent();
		}
	}
}
