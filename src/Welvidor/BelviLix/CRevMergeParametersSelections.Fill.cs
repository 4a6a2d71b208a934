/*
 * Builds SelectionItem lists from (id, name) tuples, replacing the stored levels or
 * configurations; an empty list clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Common.Data.Serialization.Selection;

namespace Welvidor.BelviLix
{
    public partial class CRevMergeParametersSelections
    {
        /// <summary>Each (id, name) pair becomes one stored level.</summary>
        public void fillLevels(List<Tuple<string, string>> items)
        {
            levels = items.Select(t => new SelectionItem(t.Item1, t.Item2)).ToList();
        }

        /// <summary>
        /// Each pair becomes one stored configuration, replacing the list rather than adding to it.
        /// </summary>
        public void fillConfigurations(List<Tuple<string, string>> items)
        {
            configurations = items.Select(t => new SelectionItem(t.Item1, t.Item2)).ToList();
        }
    }
}
