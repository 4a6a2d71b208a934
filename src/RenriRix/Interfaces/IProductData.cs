using System.IO;

namespace RenriRix.Interfaces
{
    /// <summary>
    /// A product's identity and its QPD content, as saved to the temp folder.
    /// </summary>
    public interface IProductData
    {
        string ProductID { get; }

        string VariantID { get; }

        Stream QpdStream { get; }
    }
}
