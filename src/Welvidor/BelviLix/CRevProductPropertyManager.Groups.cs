using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevProductPropertyManager
    {
        /// <summary>
        /// The product's installation property groups for the document, taken from the product
        /// on first use.
        /// </summary>
        public List<CRevProductPropertyGroup> installationPropertyGroups
        {
            get
            {
                if (m_installationPropertyGroups == null)
                {
                    m_installationPropertyGroups = m_product.installationProperties(CRevDocument.get(m_document));
                }
                return m_installationPropertyGroups;
            }
        }
    }
}
