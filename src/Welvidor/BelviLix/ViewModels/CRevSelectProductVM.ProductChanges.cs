using System;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevSelectProductVM
    {
        /// <summary>
        /// Partner of onCurrentProductChanging: hooks the size events of the new current item and
        /// tells listeners the product changed.
        /// </summary>
        private void onCurrentProductChanged(object sender, EventArgs e)
        {
            CRevProductItemVM item = productItems?.CurrentItem as CRevProductItemVM;
            if (null != item && null != item.sizeSelVm)
            {
                item.sizeSelVm.SizeSelected += onSizeSelectionChanged;
                item.sizeSelVm.DimensionSelected += onDimensionSelectionChanged;
            }
            raise_productUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Re-runs isItemVisible over the products with the current part type and search text.
        /// </summary>
        private void refreshFilter()
        {
            if (null == productItems)
                return;
            productItems.Refresh();
            setProductInfoAvailability();
        }

        /// <summary>
        /// isItemVisible compares each product's role with the active part type, so the view is
        /// filtered again and the first visible product becomes current.
        /// </summary>
        private void onActivePartTypeChanged()
        {
            refreshFilter();
            productItems?.MoveCurrentToFirst();
        }

        /// <summary>
        /// New options recalculate on their own; their Calculated event (static) is hooked once.
        /// </summary>
        private void onOptionsSet()
        {
            CRevProductOptionsVM.Calculated -= OnOptionsCalculated;
            CRevProductOptionsVM.Calculated += OnOptionsCalculated;
        }
    }
}
