// Replaces the maker's translation table (PmResources library): texts by key for XAML bindings (Translations[key]).
namespace Welvidor.BelviLix.Common
{
    public partial class Translations
    {
        /// <summary>The table's text for the key; the key itself when the table has no text for it.</summary>
        public string this[string key] => global::PmResources.PmResources.getResText(key) ?? key;
    }
}
