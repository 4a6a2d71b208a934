/*
 * Holds a sorted, filterable list of parameter items to choose from, filled either from a fixed
 * list or from whichever source is current in a list of sources. Both factories go through the
 * protected constructor, which wires the filter so every filter change recomputes item visibility
 * and refreshes the list view. In the remote case, moving the source list's current item reloads
 * the shared item collection in place and reapplies the filter. EnableCommonFilter, called
 * afterwards, supplies a data provider and a category selection that the visibility pass then
 * takes into account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using Welvidor.BelviLix.ObjectData;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class ParameterSelectionVM : VMBase
    {
        #region Non-public members

        /// <summary>
        /// Loads the parameters of a source by its Id; only RemoteParameterSelection sets it, so it
        /// is null for a local selection.
        /// </summary>
        Func<long, List<CRevParameterItemVM>> paramItemFunc;

        /// <summary>
        /// The one collection the list view is bound to; reloads clear and refill it rather than
        /// replacing it, so the data source and sort stay attached.
        /// </summary>
        RangeObservableCollection<CRevParameterItemVM> paramItems;

        /// <summary>
        /// Both stay null until EnableCommonFilter; only when both are set does the visibility pass
        /// use the category-aware overload.
        /// </summary>
        CRevParameterDataProvider paramProvider;

        ISelectionObservable<SimpleItemVM> categories;


        protected ParameterSelectionVM([SuppressMessage("ReSharper", "ParameterHidesMember")]List<CRevParameterItemVM> paramList = null)
        {
            ParameterFilter = CRevFilterListVM.parameterFilterList(false);
            // Wired before paramItems is created, which is why RefreshParameterVisibilities
            // returns early on a null collection.
            ParameterFilter.actionChangedFilter = RefreshParameterVisibilities;

            ParameterListVm = new CRevQuickSelectionListVM(CRevString.localStr(34160, "Parameters"));
            ParameterListVm.ToggleActivatedItem = true;
            paramItems = paramList == null ? new RangeObservableCollection<CRevParameterItemVM>() :
                new RangeObservableCollection<CRevParameterItemVM>(paramList);
            ParameterListVm.SetDataSource(paramItems);
            ((CollectionView) ParameterListVm.Items).SortDescriptions.Add(new SortDescription(nameof(CRevParameterItemVM.IsInstance), ListSortDirection.Descending));
            ((CollectionView) ParameterListVm.Items).SortDescriptions.Add(new SortDescription(nameof(CRevParameterItemVM.Text1), ListSortDirection.Ascending));
        }


        #endregion


        public CRevQuickSelectionListVM ParameterListVm
        {
            get { return PropertyValue(() => ParameterListVm); }
            set { SetPropertyValue(() => ParameterListVm, value); }
        }

        [RestorableProperty(IsNested = true)]
        public CRevFilterListVM ParameterFilter
        {
            get { return PropertyValue(() => ParameterFilter); }
            set { SetPropertyValue(() => ParameterFilter, value); }
        }

        public bool RefreshTexFilter
        {
            get { return PropertyValue(() => RefreshTexFilter); }
            set { SetPropertyValue(() => RefreshTexFilter, value); }
        }

        public ListCollectionView SourceList
        {
            get { return PropertyValue(() => SourceList); }
            set { SetPropertyValue(() => SourceList, value); }
        }


        public static ParameterSelectionVM LocalParameterSelection(List<CRevParameterItemVM> list)
        {
            ParameterSelectionVM parSel = new ParameterSelectionVM(list);
            return parSel;
        }

        /// <summary>
        /// The view already holds the first source as current, so MoveCurrentToFirst raises no
        /// change and the first source's parameters are loaded directly. With an empty source list
        /// there is no current item and the list stays empty.
        /// </summary>
        public static ParameterSelectionVM RemoteParameterSelection(List<SimpleItemVM> sources, Func<long, List<CRevParameterItemVM>> paramItemFunc)
        {
            ParameterSelectionVM selVm = new ParameterSelectionVM();

            selVm.paramItemFunc = paramItemFunc;
            selVm.SourceList = new ListCollectionView(sources);
            // The handler captures selVm and the loader, so each later change of the current
            // source reloads the items.
            selVm.SourceList.CurrentChanged += (sender, args) => selVm.OnSourceChanged(paramItemFunc, selVm.SourceList.CurrentItem as SimpleItemVM);
            selVm.SourceList.MoveCurrentToFirst();
            selVm.OnSourceChanged(paramItemFunc, selVm.SourceList.CurrentItem as SimpleItemVM);

            return selVm;
        }

        public void EnableCommonFilter(CRevParameterDataProvider pdp, ISelectionObservable<SimpleItemVM> categories)
        {
            paramProvider = pdp;
            this.categories = categories;
            // A category change reapplies the filter only while the common-parameter filter item
            // is not active.
            this.categories.SelectionChanged += (s, a) =>
            {
                if (!ParameterFilter.isFilterItemActive((long) ParameterFilters.parameterItemIsCommon)) {
                    ParameterFilter.refresh();
                }
            };

            ParameterFilter.includeNonCommonFilter();
        }

        /// <summary>
        /// Looks in the loaded items first. With none loaded, it asks the current source directly
        /// and adds nothing to the list. A local selection has no SourceList, so with an empty list
        /// it finds nothing.
        /// </summary>
        public CRevParameterItemVM FindParameter(ParameterReference paramRef)
        {
            if (paramItems.Count > 0) {
                return paramItems.FirstOrDefault(param => string.Equals(param.IdentifierString, paramRef.IdentifierString));
            }

            if (SourceList?.CurrentItem is not SimpleItemVM curSource) {
                return null;
            }

            var paramList = paramItemFunc.Invoke(curSource.Id);
            return (paramList is {Count: > 0})
                ? paramList.FirstOrDefault(param => string.Equals(param.IdentifierString, paramRef.IdentifierString))
                : null;
        }

        /// <summary>
        /// A null source leaves everything untouched. A null result from the loader keeps the
        /// previous items but still refreshes the filter, while an empty result clears them.
        /// </summary>
        void OnSourceChanged(Func<long, List<CRevParameterItemVM>> func, SimpleItemVM curSource)
        {
            if (curSource == null) {
                return;
            }

            List<CRevParameterItemVM> newItems = func.Invoke(curSource.Id);

            if (newItems != null)
            {
                paramItems.Clear();
                paramItems.AddRange(newItems);
            }

            ParameterFilter?.refresh();
        }

        void RefreshParameterVisibilities(long filterMask)
        {
            if (paramItems == null) {
                return;
            }

            // The mask is cast straight to the ParameterFilters flags and passed together with the
            // previously changed filter.
            var curFilter = (ParameterFilters) filterMask;
            var prevFilter = (ParameterFilters) ParameterFilter.latestChanged;
            
            if ((paramProvider != null) && (categories != null)) {
                CRevParameterItemTools.refreshParaItemVisibilities(paramItems, paramProvider, 
                    curFilter, prevFilter, categories.SelectedItems);
            }
            else {
                CRevParameterItemTools.refreshParaItemVisibilities(paramItems, curFilter, prevFilter);
            }
            
            // Refreshing the collection view re-runs its filter and sort so the list reflects the
            // changed items.
            ParameterListVm?.Items?.Refresh();
        }
    }
}
