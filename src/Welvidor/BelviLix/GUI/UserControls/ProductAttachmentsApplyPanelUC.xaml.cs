using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for ProductAttachmentsApplyPanelUC.xaml
	/// </summary>
	public partial class ProductAttachmentsApplyPanelUC : UserControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML; keep it ahead of any named-element access.
		/// </summary>
		public ProductAttachmentsApplyPanelUC()
		{
			this.InitializeComponent();
		}
	}
}
