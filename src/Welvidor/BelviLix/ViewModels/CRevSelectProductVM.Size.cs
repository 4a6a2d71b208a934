using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevSelectProductVM
    {
        /// <summary>
        /// A diameter picked for the current product becomes its active size.
        /// </summary>
        private void onSizeSelectionChanged(SimpleItemVM size)
        {
            CRevProductItemVM item = productItems?.CurrentItem as CRevProductItemVM;
            CRevProductSizeData sizes = item?.Attachment?.sizeData as CRevProductSizeData;
            if (size != null && sizes != null && sizes.setActiveSize(size.Text1))
            {
                raise_productUpdated(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// A width and height picked for the current product become its active size.
        /// </summary>
        private void onDimensionSelectionChanged(string width, string height)
        {
            CRevProductItemVM item = productItems?.CurrentItem as CRevProductItemVM;
            if (item?.Attachment?.sizeData != null && item.Attachment.sizeData.setActiveSize(width, height))
            {
                raise_productUpdated(this, System.EventArgs.Empty);
            }
        }
    }
}
