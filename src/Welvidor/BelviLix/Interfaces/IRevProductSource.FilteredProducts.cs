using System.Collections.Generic;

namespace Welvidor.BelviLix.Interfaces
{
    public partial interface IRevProductSource
    {
        /// <summary>The source's product families of the part class that pass the provider's filters; null when the filters can't be set.</summary>
        IList<IRevProductFamily> filteredProducts(CQpd.partClassId partClassId, IRevProductSearchFilterProvider filterProvider);
    }
}
