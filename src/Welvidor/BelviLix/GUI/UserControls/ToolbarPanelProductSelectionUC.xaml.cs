using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for ToolbarPanelProductSelectionUC.xaml
/// </summary>
public partial class ToolbarPanelProductSelectionUC : UserControl
{
	public ToolbarPanelProductSelectionUC()
	{
		// InitializeComponent builds the XAML; this control defines no named elements.
		InitializeComponent();
	}
}
