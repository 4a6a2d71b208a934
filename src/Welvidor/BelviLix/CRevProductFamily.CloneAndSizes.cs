namespace Welvidor.BelviLix
{
    public partial class CRevProductFamily
    {
        /// <summary>
        /// A copy sharing the family's data, sizes and images; the native 2D symbols stay owned
        /// by this family, so the copy holds none and disposing it frees nothing of this one.
        /// </summary>
        public unsafe object Clone()
        {
            CRevProductFamily copy = (CRevProductFamily)MemberwiseClone();
            copy.m_symbol = null;
            copy.m_additionalSymbol = null;
            return copy;
        }

        /// <summary>
        /// Fills the size list on first use: a family made from one template product that is not
        /// a one-size product has that product as its only known size.
        /// </summary>
        private void fetchSizeData()
        {
            if (isOneSizeProduct)
                return;
            if (m_productsizeData.variants.Count == 0 && m_productsizeData.activeVariant != null)
                m_productsizeData.variants.Add(m_productsizeData.activeVariant);
        }
    }
}
