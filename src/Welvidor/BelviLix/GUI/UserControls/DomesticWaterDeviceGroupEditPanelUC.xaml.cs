/*
 * The code-behind does nothing but load this panel's XAML, which holds all of its content.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for DomesticWaterDeviceGroupEditPanelUC.xaml
	/// </summary>
	public partial class DomesticWaterDeviceGroupEditPanelUC : UserControl
	{
		public DomesticWaterDeviceGroupEditPanelUC()
		{
			this.InitializeComponent();
		}
	}
}
