using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for VAVZoneEditPanelUC.xaml
	/// </summary>
	public partial class VAVZoneEditPanelUC : UserControl
	{
		/// <summary>
		/// InitializeComponent builds the XAML tree; named elements are unset before it.
		/// </summary>
		public VAVZoneEditPanelUC()
		{
			this.InitializeComponent();
		}
	}
}
