// Replaces Welvidor.WPFAPI's DataGridColumnTemplateType (maker's WPF library): which cell template of a data grid column is asked for.
namespace Welvidor.WPFAPI.Utils.Interfaces
{
    public enum DataGridColumnTemplateType
    {
        Column_1,
        Column_2,
        Column_3,
        ReadOnlyName,
        EditableName,
        ReadOnlyValue,
        NameOnlyCell,
        TypesOnlyCell,
        NewValueCell,
    }
}
