namespace RenriRix.Data
{
    /// <summary>
    /// A product's (or variant's) data as the cloud product API returns it.
    /// </summary>
    public class ProductDataCloud
    {
        public string Reference { get; set; }

        public string ProductCode { get; set; }

        public string Name { get; set; }
    }
}
