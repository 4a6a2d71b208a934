using System.Linq;
using RenriRix.Enums;

namespace RenriRix.Data
{
    /// <summary>
    /// What the product browser hands back: how it closed and the products picked.
    /// </summary>
    public class BrowseResult
    {
        public BrowseResultType Type { get; set; }

        public ProductDataSet ProductDataSet { get; set; }

        /// <summary>
        /// Products are inserted while the browser stays open.
        /// </summary>
        public bool InsertDuringBrowsing { get; set; }

        public bool HasProductDatas => ProductDataSet != null && ProductDataSet.HasProductDatas();

        /// <summary>
        /// Some products were inserted and some not.
        /// </summary>
        public bool IsPartialSuccess()
        {
            return HasProductDatas
                && ProductDataSet.ProductDataList.Any(p => p.InsertState == InsertState.Inserted)
                && ProductDataSet.ProductDataList.Any(p => p.InsertState != InsertState.Inserted);
        }
    }
}
