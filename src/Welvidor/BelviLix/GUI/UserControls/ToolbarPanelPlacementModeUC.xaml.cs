using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for ToolbarPanelPlacementModeUC.xaml
/// </summary>
public partial class ToolbarPanelPlacementModeUC : UserControl
{
	public ToolbarPanelPlacementModeUC()
	{
		// InitializeComponent builds the XAML and assigns mode_panel before any use.
		InitializeComponent();
	}
}
