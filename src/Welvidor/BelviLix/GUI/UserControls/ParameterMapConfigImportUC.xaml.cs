using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for ParameterMapConfigImportUC.xaml
	/// </summary>
	public partial class ParameterMapConfigImportUC : UserControl
	{
		/// <summary>
		/// Builds the XAML layout; named elements are unavailable until it finishes.
		/// </summary>
		public ParameterMapConfigImportUC()
		{
			InitializeComponent();
		}
	}
}
