using System.Collections.Generic;

namespace RenriRix.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Counts one more for the key.
        /// </summary>
        public static void IncreaseValue(this Dictionary<string, int> counts, string key)
        {
            counts.TryGetValue(key, out int count);
            counts[key] = count + 1;
        }
    }
}
