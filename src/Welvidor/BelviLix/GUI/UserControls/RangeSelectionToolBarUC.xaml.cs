namespace Welvidor.BelviLix.GUI.UserControls
{
	public partial class RangeSelectionToolBarUC : CRevBaseToolBarUC
	{
		/// <summary>
		/// Toolbar control built on CRevBaseToolBarUC that only loads its markup.
		/// </summary>
		public RangeSelectionToolBarUC()
		{
			InitializeComponent();
		}
	}
}
