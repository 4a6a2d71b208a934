namespace Welvidor.BelviLix
{
    public partial class CRevProductManager
    {
        /// <summary>
        /// The active product's chosen variant takes its data from the active source's engine
        /// project; false when there is no such variant or source.
        /// </summary>
        public unsafe bool fetchActiveProductData()
        {
            CRevProductSource source = activeSource as CRevProductSource;
            CRevProduct variant = activeSource?.activeProduct?.sizeData?.activeVariant as CRevProduct;
            if (source == null || variant == null)
                return false;
            return variant.fetchMrvData(source.mrv, variant.classification.partClassId, variant.productFamilyId, variant.productId, variant.familyName);
        }

        /// <summary>
        /// Loads the product's family and type into the document from the active source's engine
        /// project (the document's dataset project when the source has none); false when it
        /// cannot be loaded.
        /// </summary>
        public unsafe bool load(CRevProduct product)
        {
            CRevProductSource source = activeSource as CRevProductSource;
            CMrvProject* prj = source != null ? source.mrv : CRevDocument.get(m_document).datasetProject();
            bool forceParameterSetting = false;
            return product.loadToProject(m_document, prj, ref forceParameterSetting) != null;
        }
    }
}
