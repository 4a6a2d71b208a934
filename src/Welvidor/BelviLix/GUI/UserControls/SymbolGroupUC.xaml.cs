using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for SymbolGroupUC.xaml
/// </summary>	
public partial class SymbolGroupUC : UserControl
{
	public SymbolGroupUC()
	{
		// InitializeComponent builds the XAML and assigns okButton before use.
		InitializeComponent();
	}
}
