using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for InstallYFittingParametersUC.xaml
	/// </summary>
	public partial class InstallYFittingParametersUC : UserControl
	{
		/// <summary>
		/// The XAML layout must load before any named element is used.
		/// </summary>
		public InstallYFittingParametersUC()
		{
			InitializeComponent();
		}
	}
}
