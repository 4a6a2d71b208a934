using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// The symbol groups of the serie in the symbol database, by group id; empty without a
        /// database.
        /// </summary>
        public static unsafe Dictionary<short, string> getAllSymbolGroups(CMcSymbolDb* symbolDb, string serie)
        {
            if (symbolDb == null)
                return new Dictionary<short, string>();
            return global::Module1.symbolGroupsOfSerie(symbolDb, serie);
        }
    }
}
