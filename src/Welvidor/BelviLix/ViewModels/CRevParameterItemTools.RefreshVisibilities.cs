using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevParameterItemTools
    {
        /// <summary>
        /// Fetches the parameters of the selected categories the provider does not hold yet, then
        /// refreshes the items' visibility by the filters.
        /// </summary>
        public static void refreshParaItemVisibilities(IList<CRevParameterItemVM> pItems, CRevParameterDataProvider pDataProvider,
            ParameterFilters filterFlags, ParameterFilters changedFilter, IEnumerable<IItemVM> categories)
        {
            checkProviderCategories(pDataProvider, categories);
            refreshParaItemVisibilities(pItems, filterFlags, changedFilter);
        }
    }
}
