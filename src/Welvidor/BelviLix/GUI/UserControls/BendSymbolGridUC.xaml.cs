/*
 * Overrides the grid's built-in sorting. Each header click toggles that column's direction and
 * sorts by it, then by Name.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.UserControls
{
	/// <summary>
	/// Interaction logic for BendSymbolGridUC.xaml
	/// </summary>
	public partial class BendSymbolGridUC : UserControl
	{
		public BendSymbolGridUC()
		{
			this.InitializeComponent();
		}

		private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
		{
			// Handled stops the grid's own sort, leaving only the descriptions set below.
			e.Handled = true;
			if (!(sender is DataGrid myDataGrid))
				return;
			if (!(CollectionViewSource.GetDefaultView(myDataGrid.ItemsSource) is ICollectionView lcv))
				return;

			ListSortDirection direction = ListSortDirection.Ascending;
			// Unsorted or descending columns become ascending; only an ascending column flips to
			// descending.
			if (e.Column.SortDirection == ListSortDirection.Ascending)
			{
				direction = ListSortDirection.Descending;
				e.Column.SortDirection = ListSortDirection.Descending;
			}
			else
			{
				direction = ListSortDirection.Ascending;
				e.Column.SortDirection = ListSortDirection.Ascending;
			}

			lcv.SortDescriptions.Clear();
			lcv.SortDescriptions.Add(new SortDescription(e.Column.SortMemberPath, direction));
			// Name breaks ties within equal values of the clicked column.
			lcv.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

			foreach (DataGridColumn col in myDataGrid.Columns)
			{
				if (col.SortMemberPath.ToString() != e.Column.SortMemberPath.ToString())
				{
					// Clears the other columns' arrows so only the clicked one shows a direction.
					col.SortDirection = null;
				}
			}
			lcv.Refresh();
		}
	}
}
