using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Link ids of connection nodes that join elements of two models.
    /// </summary>
    public static class ConnectionNodeLink
    {
        /// <summary>The smallest positive link id not in use.</summary>
        public static int FetchNextFreeId(ISet<int> usedIds)
        {
            int id = 1;
            while (usedIds.Contains(id))
            {
                id++;
            }

            return id;
        }
    }
}
