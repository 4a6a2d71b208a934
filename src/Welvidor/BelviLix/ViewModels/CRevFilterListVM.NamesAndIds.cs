using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevFilterListVM
    {
        /// <summary>
        /// A filter list of plain names; each entry's Id is its position in the list.
        /// </summary>
        public static CRevFilterListVM genericFilterList(List<string> names)
        {
            return genericFilterList(names.Select((name, index) => new SimpleItemVM(name, (long)index)).ToList());
        }

        /// <summary>The entry of the given Id, or null when there is none.</summary>
        public SimpleItemVM ItemById(long id)
        {
            return Items.FirstOrDefault(item => item.Id == id);
        }
    }
}
