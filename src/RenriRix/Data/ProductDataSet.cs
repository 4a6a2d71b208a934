using System.Collections.Generic;

namespace RenriRix.Data
{
    /// <summary>
    /// The products of one browse, with the custom data the selection page sent along.
    /// </summary>
    public class ProductDataSet
    {
        public List<ProductData> ProductDataList { get; set; } = new List<ProductData>();

        /// <summary>
        /// JSON that a module reads as its own type (ELTEZA: the provision products).
        /// </summary>
        public string CustomData { get; set; }

        public bool HasProductDatas() => ProductDataList != null && ProductDataList.Count > 0;
    }
}
