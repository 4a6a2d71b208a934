/*
 * Keeps parameter view models and their data provider in step with the user's filter and category
 * choices. One helper sets each parameter item's visibility from the active filter flags and the
 * filter that just changed. The other walks the chosen categories and loads parameters into the
 * provider for any category it has none for.
 */
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using CQpd;
using System;
using System.Collections.Generic;
using static Welvidor.BelviLix.CRevCategory;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevParameterItemTools
    {
        public static void refreshParaItemVisibilities(IList<CRevParameterItemVM> pItems, ParameterFilters filterFlags, ParameterFilters changedFilter)
        {
            CRevParameterItemVM item = null;

            foreach (var loopTo in pItems)
            {
                item = loopTo;
                if (!item.passesFilter(filterFlags))
                    item.filterStatus = false;
                else
                {
                    // Passing items become visible only when the changed filter is Shared,
                    // NonShared, Type or Instance; any other change leaves their earlier status,
                    // so an item hidden before stays hidden.
                    switch (changedFilter)
                    {
                        case ParameterFilters.Shared:
                        case ParameterFilters.NonShared:
                        case ParameterFilters.Type:
                        case ParameterFilters.Instance:
                            {
                                item.filterStatus = true;
                                break;
                            }
                    }
                }
            }
        }

        private static void checkProviderCategories(CRevParameterDataProvider pDataProvider, IEnumerable<IItemVM> categories)
        {
            IItemVM item = null;
            var categoryIds = new List<BuiltInCategory>();

            foreach (var loopTo in categories)
            {
                item = loopTo;
                // An unsupported id is read as a partClassId and expanded into its allowed
                // categories.
                if (isCategorySupported((BuiltInCategory)item.Id))
                    categoryIds.Add((BuiltInCategory)item.Id);
                else
                    categoryIds.AddRange(allowedCategoriesByPartClass((partClassId)item.Id));
                // Runs for every category on either branch, using the raw Id; the check keeps
                // repeated ids from fetching twice.
                if (!pDataProvider.hasParametersOf((BuiltInCategory)item.Id))
                    pDataProvider.fetchParameters(item.Id);
            }
        }
    }
}
