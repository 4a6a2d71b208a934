/*
 * Supplies preview images for dataset product items: each Provide call passes the item's
 * classification and product id to the document's dataset image manager and returns the image it
 * loads.
 */
using System;
using Welvidor.WPFAPI.Message;

namespace Welvidor.BelviLix.Interop.Product
{
    public class CRevDatasetProductPreviewProvider : IProvider<System.Drawing.Image, CRevDatasetProductItem>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="revDoc">Document instance.</param>
        public CRevDatasetProductPreviewProvider(CRevDocument revDoc)
        {
            this.m_revDoc = revDoc;

            // A null document is rejected here, so Provide can use m_revDoc without checking it.
            if (revDoc == null)
            {
                throw new ArgumentNullException("revDoc");
            }
        }

        /// <summary>
        /// Default method for providing data.
        /// </summary>
        /// <param name="dpi">Product info.</param>
        public virtual System.Drawing.Image Provide(CRevDatasetProductItem dpi)
        {
            // A null item gives a null image instead of an exception, so callers must handle a
            // missing preview.
            if (dpi == null)
            {
                return null;
            }

            return this.m_revDoc.datasetImageManager.loadPreviewImage((int)dpi.classification, dpi.productId, string.Empty, true, null);
        }

        /// <summary>
        /// Document instance.
        /// </summary>
        private CRevDocument m_revDoc;
    }
}
