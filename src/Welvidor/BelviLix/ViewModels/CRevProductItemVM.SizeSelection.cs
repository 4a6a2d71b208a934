namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevProductItemVM
    {
        /// <summary>
        /// Size choice of the product: widths and heights, else diameters; null when the product
        /// has no size list.
        /// </summary>
        public CRevSizeSelectionVM sizeSelVm
        {
            get { return PropertyValue<CRevSizeSelectionVM>("sizeSelVm"); }
            set { SetPropertyValue("sizeSelVm", value); }
        }

        /// <summary>
        /// Makes the size choice from the product's size data, with its active size selected.
        /// </summary>
        protected void createSizeSelection()
        {
            CRevProductSizeData sizes = m_prFam?.sizeData as CRevProductSizeData;
            if (sizes == null)
            {
                return;
            }
            if (sizes.widths != null && sizes.widths.Count > 0 && sizes.heights != null && sizes.heights.Count > 0)
            {
                sizeSelVm = new CRevSizeSelectionVM(sizes.widths, sizes.heights);
                if (!string.IsNullOrEmpty(sizes.activeWidth) && !string.IsNullOrEmpty(sizes.activeheight))
                {
                    sizeSelVm.SetSelectedSize(sizes.activeWidth, sizes.activeheight);
                }
            }
            else if (sizes.diameters != null && sizes.diameters.Count > 0)
            {
                sizeSelVm = new CRevSizeSelectionVM(sizes.diameters);
                if (!string.IsNullOrEmpty(sizes.activeDiameter))
                {
                    sizeSelVm.SetSelectedSize(sizes.activeDiameter, null);
                }
            }
        }
    }
}
