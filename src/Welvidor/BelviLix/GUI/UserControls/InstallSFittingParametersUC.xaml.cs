using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for InstallSFittingParametersUC.xaml
	/// </summary>
	public partial class InstallSFittingParametersUC : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML; named elements stay null until it runs.
		/// </summary>
		public InstallSFittingParametersUC()
		{
			InitializeComponent();
		}
	}
}
