namespace RenriRix.Enums
{
    /// <summary>
    /// Kind of product data file downloaded from the cloud.
    /// </summary>
    public enum ContentType
    {
        Unknown,
        QPD,
        MRV,
        RFA,
        ZIP
    }
}
