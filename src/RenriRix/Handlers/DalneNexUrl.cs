namespace RenriRix.Handlers
{
    /// <summary>
    /// Keys of the service addresses in the configuration's Endpoints.
    /// </summary>
    public static class DalneNexUrl
    {
        /// <summary>
        /// The product data API (attachments, QPD, products); ends with '/'.
        /// </summary>
        public const string QpdApi = "QpdApi";
    }
}
