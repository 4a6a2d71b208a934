using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for ToolBarFinishUC.xaml
/// </summary>
public partial class ToolbarPanelFinishUC : UserControl
{
	public ToolbarPanelFinishUC()
	{
		// InitializeComponent builds the XAML and assigns the ribbon group.
		InitializeComponent();
	}
}
