using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Common.Data.Serialization.Selection;

namespace Welvidor.BelviLix
{
    public partial class CRevGenExportSelections
    {
        /// <summary>Each (id, name) pair becomes one stored link.</summary>
        public void fillLinks(List<Tuple<string, string>> items)
        {
            links = items.Select(t => new SelectionItem(t.Item1, t.Item2)).ToList();
        }

        public void fillViewAndSheets(List<Tuple<string, string>> items)
        {
            viewSheet = items.Select(t => new SelectionItem(t.Item1, t.Item2)).ToList();
        }

        public void fillScheduleAndLegends(List<Tuple<string, string>> items)
        {
            schuLegds = items.Select(t => new SelectionItem(t.Item1, t.Item2)).ToList();
        }

        /// <summary>Categories are ticked by name, so the name is both id and name.</summary>
        public void fillCategories(List<string> names)
        {
            categories = names.Select(n => new SelectionItem(n, n)).ToList();
        }
    }
}
