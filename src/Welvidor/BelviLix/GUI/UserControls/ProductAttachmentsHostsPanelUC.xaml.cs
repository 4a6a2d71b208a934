using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for ProductAttachmentsHostsPanelUC.xaml
	/// </summary>
	public partial class ProductAttachmentsHostsPanelUC : UserControl
	{
		/// <summary>
		/// Named elements declared in XAML are only available after this call.
		/// </summary>
		public ProductAttachmentsHostsPanelUC()
		{
			this.InitializeComponent();
		}
	}
}
