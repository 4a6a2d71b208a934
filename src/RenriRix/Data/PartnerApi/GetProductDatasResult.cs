using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Data.PartnerApi
{
    /// <summary>
    /// Answer of the product API's POST api/products.
    /// </summary>
    public class GetProductDatasResult
    {
        public List<ProductDataCloud> Products { get; set; } = new List<ProductDataCloud>();

        public ProductDataCloud GetProduct(string reference)
        {
            return Products?.FirstOrDefault(p => p.Reference == reference);
        }
    }
}
