// Replaces Welvidor.WPFAPI's IDataGridCellItemVM (maker's WPF library): a data grid row item that says how its value is edited.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface IDataGridCellItemVM
    {
        DataGridCellEditType EditType { get; }
    }
}
