// Replaces Welvidor.WPFAPI's DataGrid extensions (maker's WPF library): the cell of a row at a column index, scrolled into view when not yet generated.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Welvidor.WPFAPI.Utils
{
    public static partial class DataGridExtensions
    {
        public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int column)
        {
            DataGridCellsPresenter presenter = StaticDialogUtils.FindVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
            {
                row.ApplyTemplate();
                presenter = StaticDialogUtils.FindVisualChild<DataGridCellsPresenter>(row);
            }
            if (presenter == null)
                return null;
            if (!(presenter.ItemContainerGenerator.ContainerFromIndex(column) is DataGridCell cell))
            {
                grid.ScrollIntoView(row.Item, grid.Columns[column]);
                grid.UpdateLayout();
                cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
            }
            return cell;
        }
    }
}
