using Welvidor.RevitAPI.Element;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Common.Element
{
    /// <summary>
    /// Provides access to elements using type-specific wrapper classes.
    /// </summary>
    /// <typeparam name="TElem">The type of wrapper class.</typeparam>
    public interface IElementProviderGeneric<TElem> : IElementProvider
        where TElem : IElementBased
    {
        /// <summary>
        /// Returns element wrapper from object id.
        /// </summary>
        Dictionary<ObjectId, TElem> ElementsWithObjectId { get; }
    }
}
