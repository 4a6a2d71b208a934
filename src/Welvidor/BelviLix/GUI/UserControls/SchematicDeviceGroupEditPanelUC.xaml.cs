using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for SchematicDeviceGroupEditPanelUC.xaml
	/// </summary>
	public partial class SchematicDeviceGroupEditPanelUC : UserControl
	{
		/// <summary>
		/// The XAML-defined layout is created here; named elements stay null before it.
		/// </summary>
		public SchematicDeviceGroupEditPanelUC()
		{
			this.InitializeComponent();
		}
	}
}
