using System.Collections.Generic;

namespace RenriRix.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Cuts the text into pieces of the given length; the last one may be shorter.
        /// </summary>
        public static IEnumerable<string> Split(this string text, int chunkLength)
        {
            for (int i = 0; i < text.Length; i += chunkLength)
            {
                yield return text.Substring(i, System.Math.Min(chunkLength, text.Length - i));
            }
        }
    }
}
