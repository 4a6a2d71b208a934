namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// A product family with its classification and size variants (CRevProductFamily).
    /// </summary>
    public interface IRevProductFamily
    {
        string id { get; }
        string code { get; }
        string description { get; }
        string headerId { get; }
        bool isMC { get; }
        CRevProductClassification classification { get; }
        IRevSizeData sizeData { get; }
    }
}
