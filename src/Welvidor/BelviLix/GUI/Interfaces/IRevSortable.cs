using System.ComponentModel;

namespace Welvidor.BelviLix.GUI.Interfaces
{
    /// <summary>
    /// A view model that sorts its list when a column header is clicked.
    /// </summary>
    public interface IRevSortable
    {
        void Sort(string sortBy, ListSortDirection direction);
    }
}
