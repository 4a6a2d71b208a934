using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// Common interface for linkable applicaitons.
    /// </summary>
    public interface ILinkableApplication
    {
        /// <summary>
        /// Gets synched electric remote object.
        /// </summary>
        /// <param name="id">The remote object id.</param>
        /// <returns>The synched object; null if not available.</returns>
        public ISynchronizable GetObject(ObjectId id);
    }
}
