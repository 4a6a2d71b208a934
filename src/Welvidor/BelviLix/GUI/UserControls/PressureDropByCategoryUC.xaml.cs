using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for PressureDropByCategoryUC.xaml
/// </summary>	
public partial class PressureDropByCategoryUC : UserControl
{
	public PressureDropByCategoryUC()
	{
		// InitializeComponent builds the XAML and assigns the discipline box, buttons and grid.
		InitializeComponent();
	}
}
