using System.Collections.Generic;

namespace RenriRix.Data.PartnerApi
{
    /// <summary>
    /// Body of the product API's POST api/products.
    /// </summary>
    public class GetProductDatasArgs
    {
        public int From { get; set; }

        public HashSet<string> ProductReferenceGuids { get; set; }
    }
}
