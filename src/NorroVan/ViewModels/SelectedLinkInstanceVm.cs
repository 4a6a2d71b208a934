using System.Collections.Generic;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;

namespace NorroVan.ViewModels
{
    /// <summary>
    /// Picks elements of linked models: the links with their elements, the link shown, and
    /// checking of the rows selected in the grid.
    /// </summary>
    public class SelectedLinkInstanceVm<T> : NotifyPropertyChanged where T : BaseData
    {
        protected LinkDataItems<T> selectedItem;

        public List<LinkDataItems<T>> LinkDataItems { get; set; } = new List<LinkDataItems<T>>();

        public List<T> Datas => selectedItem?.Datas;

        /// <summary>
        /// Checks or unchecks the rows selected in the grid.
        /// </summary>
        public virtual void UpdateMultiCheck(bool bChecked)
        {
        }
    }
}
