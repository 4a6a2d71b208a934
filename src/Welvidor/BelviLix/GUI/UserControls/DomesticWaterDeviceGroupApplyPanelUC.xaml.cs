/*
 * The code-behind only loads the control's XAML; all layout and bindings live in that markup.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for DomesticWaterDeviceGroupApplyPanelUC.xaml
	/// </summary>
	public partial class DomesticWaterDeviceGroupApplyPanelUC : UserControl
	{
		public DomesticWaterDeviceGroupApplyPanelUC()
		{
			this.InitializeComponent();
		}
	}
}
