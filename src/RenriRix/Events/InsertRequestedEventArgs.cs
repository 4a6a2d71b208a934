using System;
using RenriRix.Data;

namespace RenriRix.Events
{
    /// <summary>
    /// The product (with its current variant) that the host is asked to insert.
    /// </summary>
    public class InsertRequestedEventArgs : EventArgs
    {
        public InsertRequestedEventArgs(ProductData productData)
        {
            ProductData = productData;
        }

        public ProductData ProductData { get; }
    }
}
