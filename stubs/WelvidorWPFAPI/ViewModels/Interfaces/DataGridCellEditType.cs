// Replaces Welvidor.WPFAPI's DataGridCellEditType (maker's WPF library): how a data grid cell's value is edited.
namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public enum DataGridCellEditType
    {
        NewValue,
        DoubleValue,
        IntValue,
        StringValue,
        ListValDouble,
        ListValString,
    }
}
