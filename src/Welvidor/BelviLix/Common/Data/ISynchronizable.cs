using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data
{
   /// <summary>
    /// Common interface for items, available in database, to have link data set.
    /// </summary>    
    public interface ISynchronizable
    {
        /// <summary>
        /// Gets link to remote item.
        /// </summary>
        ObjectId LinkId { get; }

        /// <summary>
        /// Sets link data of item.
        /// </summary>
        /// <param name="data">The data to set.</param>
        bool SetSynchData(ParameterSynchData data);

        /// <summary>
        /// Gets any property item, typically a data item, but could actually be an item parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <param name="data">The data to retrieve.</param>
        /// <returns>True if the data could be retrived.</returns>
        bool TryGetData(IParameterIdentifier param, out object data);
    }
}
