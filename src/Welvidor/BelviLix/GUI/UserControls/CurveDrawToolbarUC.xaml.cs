/*
 * Toolbar control built on CRevBaseToolBarUC that only loads its markup.
 */
namespace Welvidor.BelviLix.GUI.UserControls
{
	public partial class CurveDrawToolbarUC : CRevBaseToolBarUC
	{

		public CurveDrawToolbarUC()
		{
			InitializeComponent();
		}
	}
}
