using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model of the element list window: elements to choose one from.
    /// </summary>
    public class CRevElementListVM<T> : WindowVM where T : SimpleItemVM
    {
        public CRevElementListVM(List<T> elements)
        {
            Elements = elements;
        }

        public List<T> Elements { get; }

        /// <summary>The chosen element, null when none is.</summary>
        public T SelectedElem
        {
            get { return Elements.FirstOrDefault(element => element.IsSelected); }
        }
    }
}
