using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevFilterListVM
    {
        /// <summary>
        /// The parameter filter: Type and Instance, a separator, then Shared and Non-shared, each
        /// entry's Id its ParameterFilters flag, all active at first. With nonCommon the
        /// Non-common entry comes right after the separator (as includeNonCommonFilter puts it).
        /// </summary>
        public static CRevFilterListVM parameterFilterList(bool nonCommon)
        {
            List<SimpleItemVM> items = new List<SimpleItemVM>
            {
                new SimpleItemVM(CRevString.localStr(10002, "Type"), (long)ParameterFilters.Type),
                new SimpleItemVM(CRevString.localStr_TODO_LOCALIZE("Instance"), (long)ParameterFilters.Instance),
                new SimpleItemVM("-", 0L),
                new SimpleItemVM(CRevString.localStr_TODO_LOCALIZE("Shared"), (long)ParameterFilters.Shared),
                new SimpleItemVM(CRevString.localStr_TODO_LOCALIZE("Non-shared"), (long)ParameterFilters.NonShared),
            };
            CRevFilterListVM list = genericFilterList(items);
            if (nonCommon)
                list.includeNonCommonFilter();
            return list;
        }
    }
}
