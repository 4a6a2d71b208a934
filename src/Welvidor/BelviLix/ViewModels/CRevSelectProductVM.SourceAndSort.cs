using System;
using System.ComponentModel;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevSelectProductVM
    {
        /// <summary>
        /// The request goes to the view, which opens the dataset property dialog for it and writes
        /// externalDialogResult.
        /// </summary>
        private void onDatasetPropertyRequest(CRevProductListAction action)
        {
            externalDialogAction = action;
            showExternalDialog = true;
        }

        /// <summary>
        /// The chosen sort key (user code, product code or manufacturer) becomes each product's
        /// Text1, and the products are ordered by it.
        /// </summary>
        private void OnSortCurrentChanged(object sender, EventArgs e)
        {
            SimpleItemVM criteria = sortCriterias?.CurrentItem as SimpleItemVM;
            if (null == criteria || null == productItems)
                return;

            foreach (object o in productItems.SourceCollection)
            {
                (o as CRevProductItemVM)?.setTextValue(criteria.Text2, 1);
            }
            productItems.SortDescriptions.Clear();
            productItems.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
        }

        /// <summary>
        /// The products of the chosen dataset source fill the list, filtered by isItemVisible.
        /// </summary>
        private void onSourceChanged()
        {
            if (null == activeSource || !m_sourceItems.TryGetValue(activeSource, out var items))
                return;

            if (null != productItems)
            {
                productItems.CurrentChanging -= onCurrentProductChanging;
                productItems.CurrentChanged -= onCurrentProductChanged;
            }
            var view = new ListCollectionView(items);
            view.Filter = isItemVisible;
            view.CurrentChanging += onCurrentProductChanging;
            view.CurrentChanged += onCurrentProductChanged;
            productItems = view;
            OnSortCurrentChanged(this, EventArgs.Empty);
            refreshFilter();
        }
    }
}
