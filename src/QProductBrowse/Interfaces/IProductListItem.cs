namespace QProductBrowse.Interfaces
{
    /// <summary>A row of the product list: a family or a size.</summary>
    internal interface IProductListItem : IProductItem
    {
    }
}
