/*
 * Wraps a list of filter entries in a collection view for binding and records whether that list
 * had any entries when the panel was built.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels // CRevFilterPanelVM
{
    /// <summary>
    /// ViewModel for <see cref="CRevFilterPanel"/> userControl 
    /// </summary>
    public class CRevFilterPanelVM : VMBase
    {
        public CRevFilterPanelVM(List<CRevFilterItemVM> filters)
        {
            Filters = new ListCollectionView(filters);
            // Computed once here, and not refreshed if Filters or its source list changes later.
            HasFilters = Filters.Count > 0;
        }

        public ListCollectionView Filters
        {
            get => PropertyValue(() => Filters);
            set => SetPropertyValue(() => Filters, value);
        }

        public bool HasFilters
        {
            get => PropertyValue(() => HasFilters);
            set => SetPropertyValue(() => HasFilters, value);
        }
    }
}
