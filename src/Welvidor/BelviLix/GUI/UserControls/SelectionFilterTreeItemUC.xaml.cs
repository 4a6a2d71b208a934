using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for SelectionFilterTreeItemUC.xaml
	/// </summary>
	public partial class SelectionFilterTreeItemUC : UserControl
	{
		/// <summary>
		/// Loads the XAML markup; named elements are null until this call.
		/// </summary>
		public SelectionFilterTreeItemUC()
		{
			InitializeComponent();
		}
	}
}
