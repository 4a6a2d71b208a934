using Welvidor.BelviLix.GUI.UserControls;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for FloorheatToolbarUC.xaml
/// </summary>
public partial class FloorheatToolbarUC : CRevBaseToolBarUC
{
	public FloorheatToolbarUC()
	{
		// InitializeComponent must run first so that stackPanel1 exists before use.
		InitializeComponent();
	}
}
