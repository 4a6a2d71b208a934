// Replaces Welvidor.WPFAPI's IDataGridTemplateProvider (maker's WPF library): gives the cell template of a data grid column for an item.
using System.Windows;

namespace Welvidor.WPFAPI.Utils.Interfaces
{
    public interface IDataGridTemplateProvider
    {
        DataTemplate SelectTemplate(object item, DataGridColumnTemplateType type);
    }
}
