// Replaces Welvidor.WPFAPI's DataGridColumnTemplateType (maker's WPF library): which template of a data grid column is asked for.
namespace Welvidor.WPFAPI.Utils.Interfaces
{
    public enum DataGridColumnTemplateType
    {
    }
}
