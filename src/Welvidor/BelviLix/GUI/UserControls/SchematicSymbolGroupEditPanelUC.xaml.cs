using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for SchematicSymbolGroupEditPanelUC.xaml
	/// </summary>
	public partial class SchematicSymbolGroupEditPanelUC : UserControl
	{
		/// <summary>
		/// Loads the XAML layout before any named elements can be reached.
		/// </summary>
		public SchematicSymbolGroupEditPanelUC()
		{
			this.InitializeComponent();
		}
	}
}
