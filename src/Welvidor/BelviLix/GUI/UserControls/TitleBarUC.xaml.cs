using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for TitleBarUC.xaml
/// </summary>
public partial class TitleBarUC : UserControl
{
	public TitleBarUC()
	{
		// InitializeComponent builds the XAML; this control defines no named elements.
		InitializeComponent();
	}
}
