using System;

namespace QProductBrowse.Common
{
    /// <summary>The search of the browser's search tab: products whose name or id holds the text.</summary>
    internal class CProductSearchFilter
    {
        public CProductSearchFilter(string text)
        {
            this.text = text ?? "";
        }

        public string text { get; }

        public bool matches(CProductSearchItem item)
        {
            return item.name.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0
                || item.id.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
