/*
 * Runs a product search for one part class, letting an optional filter provider set the search
 * filters first.
 */
using System.Collections.Generic;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix;

public abstract partial class CRevProductSource
{
    public virtual IList<IRevProductFamily> filteredProducts(CQpd.partClassId partClassId, IRevProductSearchFilterProvider filterProvider)
    {
        using (CRevProductSearch search = new CRevProductSearch(this))
        {
            // A provider that fails to set its filters gives null, not an empty list.
            if (filterProvider != null && !filterProvider.initProductSearchFilters(search))
                return null;
            return search.find(partClassId);
        }
    }
}
