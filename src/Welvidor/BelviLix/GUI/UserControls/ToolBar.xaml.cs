using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for ToolBar.xaml
/// </summary>
public partial class ToolBar : UserControl
{
	public ToolBar()
	{
		// InitializeComponent builds the XAML; this control defines no named elements.
		InitializeComponent();
	}
}
