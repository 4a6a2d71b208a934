/*
 * Code-behind for a toolbar panel deriving from CRevBaseToolBarUC that only loads its XAML layout.
 */
using Welvidor.BelviLix.GUI.UserControls;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for TopOrBottomSelectionUC.xaml
/// </summary>
public partial class TopOrBottomSelectionUC : CRevBaseToolBarUC
{
	public TopOrBottomSelectionUC()
	{
		InitializeComponent();
	}
}
