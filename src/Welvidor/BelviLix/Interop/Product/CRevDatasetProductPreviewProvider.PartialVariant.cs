/*
 * Supplies preview images for dataset product items. The constructor binds the provider to a
 * non-null CRevDocument, and Provide asks that document's dataset image manager for the item's
 * preview.
 */
using System;
using System.Drawing;

using Welvidor;
using Welvidor.WPFAPI.Message;

namespace Welvidor.BelviLix.Interop.Product
{
    public partial class CRevDatasetProductPreviewProvider : IProvider<System.Drawing.Image, CRevDatasetProductItem>
    {
        public CRevDatasetProductPreviewProvider(CRevDocument revDoc)
        {
            m_revDoc = revDoc;
            if (revDoc == null)
                throw new ArgumentNullException("revDoc");
        }

        public virtual Image Provide(CRevDatasetProductItem dpi)
        {
            if (dpi == null)
                return null;
            else
            {
                // The classification is passed as an int alongside the product id. A null item
                // never reaches this call and yields null instead.
                var res = m_revDoc.datasetImageManager.loadPreviewImage((int)dpi.classification, dpi.productId, String.Empty, true, null);
                GC.KeepAlive(this);
                return res;
            }
        }
    }
} // End of namespace BelviLix.Interop.Product.
