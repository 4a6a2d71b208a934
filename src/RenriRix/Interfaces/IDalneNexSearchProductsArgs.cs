namespace RenriRix.Interfaces
{
    /// <summary>
    /// What a product search asks for besides the products: a size or family database made from
    /// the downloaded QPD.
    /// </summary>
    public interface IDalneNexSearchProductsArgs
    {
        bool CreateSizeDatabase { get; }

        bool CreateFamilyDatabase { get; }
    }
}
