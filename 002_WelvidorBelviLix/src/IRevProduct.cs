namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// A product (one size variant of a product family), as CRevProduct is.
    /// </summary>
    public interface IRevProduct
    {
        string id { get; }
        string code { get; }
        string description { get; }
        string headerId { get; }
        CRevProductClassification classification { get; }
        bool isMC { get; }
    }
}
