using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for SmartConnectionToolbarUC.xaml
/// </summary>
public partial class SmartConnectionToolbarUC : CRevBaseToolBarUC
{
	public SmartConnectionToolbarUC()
	{
		// InitializeComponent builds the XAML and assigns stackPanel1 before use.
		InitializeComponent();
	}
}
