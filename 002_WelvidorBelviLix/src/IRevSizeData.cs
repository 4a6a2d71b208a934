using System.Collections.Generic;

namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// The size variants of a product family and the active one (CRevProductSizeData).
    /// </summary>
    public interface IRevSizeData
    {
        IRevProduct activeVariant { get; }
        List<IRevProduct> variants { get; }
        short sizingMode { get; }
        bool setActiveSize(string diameter);
        bool setActiveSize(string width, string height);
        bool setActiveVariant(string productId);
    }
}
