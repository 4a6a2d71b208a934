namespace QProductBrowse.Interfaces
{
    /// <summary>A node of the browse tree.</summary>
    internal interface IProductBrowseItem : IProductItem
    {
        /// <summary>Set while the node is added by a fetch, before the tree is complete.</summary>
        bool draft { get; set; }

        int subNodeCount();
    }
}
