/*
 * Code-behind for a toolbar panel deriving from CRevBaseToolBarUC. It only loads its XAML-defined
 * layout and adds no behaviour of its own.
 */
using Welvidor.BelviLix.GUI.UserControls;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls;

/// <summary>
/// Interaction logic for SpaceInstallationTypeSelectionUC.xaml
/// </summary>
public partial class SpaceInstallationTypeSelectionUC : CRevBaseToolBarUC
{
	public SpaceInstallationTypeSelectionUC()
	{
		InitializeComponent();
	}
}
