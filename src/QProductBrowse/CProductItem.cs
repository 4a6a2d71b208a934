using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse
{
    /// <summary>A tree node or list row over a product node.</summary>
    internal class CProductItem : IProductListItem, IProductBrowseItem
    {
        public CProductItem(CProductSearchItem item)
        {
            productItem = item;
        }

        public CProductSearchItem productItem { get; }

        public bool draft { get; set; }

        public int subNodeCount()
        {
            return productItem.subNodes;
        }
    }
}
