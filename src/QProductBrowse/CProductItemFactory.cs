using System;
using CQpd;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse
{
    /// <summary>Makes the browser's list rows and tree nodes over product nodes.</summary>
    internal class CProductItemFactory
    {
        public IProductListItem createProductListItem(CProductSearchItem item)
        {
            return new CProductItem(item);
        }

        /// <summary>Makes the tree node of the item, browsed under the primary part class, and passes it to done.</summary>
        public void createProductBrowseItem(partClassId primaryPcId, CProductSearchItem item, Action<IProductBrowseItem> done)
        {
            done(new CProductItem(item));
        }
    }
}
