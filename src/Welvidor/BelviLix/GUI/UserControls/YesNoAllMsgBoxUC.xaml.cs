using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for YesNoAllMsgBoxUC.xaml
	/// </summary>	
	public partial class YesNoAllMsgBoxUC : UserControl
	{

		public YesNoAllMsgBoxUC()
		{
			// InitializeComponent builds the XAML and assigns the text and four buttons.
			InitializeComponent();
		}
	}
}
