using QProductBrowse.Common;

namespace QProductBrowse.Interfaces
{
    /// <summary>An item of the browser (tree node or list row) over a product node.</summary>
    public interface IProductItem
    {
        CProductSearchItem productItem { get; }
    }
}
