// Replaces Welvidor.WPFAPI's IDataGridTemplateProvider (maker's WPF library): gives the cell templates of a data grid column.
namespace Welvidor.WPFAPI.Utils.Interfaces
{
    public interface IDataGridTemplateProvider
    {
    }
}
