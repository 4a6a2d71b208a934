using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for ToolBarOffsetUC.xaml
/// </summary>
public partial class ToolbarPanelOffsetUC : UserControl
{
	public ToolbarPanelOffsetUC()
	{
		// InitializeComponent builds the XAML and assigns the five offset buttons.
		InitializeComponent();
	}
}
