using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Common.Data.Serialization.Selection;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevExcelSelections
    {
        /// <summary>Each category is stored by its element id value and name.</summary>
        public void fillCategories(List<CRevCategory> cats)
        {
            categories = cats.Select(c => new SelectionItem(ElemId.GetValue(c.category.Id).ToString(), c.category.Name)).ToList();
        }

        /// <summary>Each (identifier, name) pair becomes one stored parameter.</summary>
        public void fillParameters(List<Tuple<string, string>> items)
        {
            parameters = items.Select(t => new SelectionItem(t.Item1, t.Item2)).ToList();
        }

        public void fillLevels(List<Tuple<string, string>> items)
        {
            levels = items.Select(t => new SelectionItem(t.Item1, t.Item2)).ToList();
        }
    }
}
