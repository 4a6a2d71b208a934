/*
 * Code-behind for a settings user control that only loads its markup.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
	public partial class BCFManagerSettingsUC : UserControl
	{
		public BCFManagerSettingsUC()
		{
			InitializeComponent();
		}
	}
}
