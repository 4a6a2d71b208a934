/*
 * Cuts a string into equal fixed-size chunks.
 */
using System.Linq;

namespace DalneNex.Connect.Common.Extensions
{
    public static class StringExtensions
    {
        public static string[] Split(this string str, int chunkSize)
        {
            // Integer division drops any tail: "abcdefg" with size 3 gives "abc" and "def" without
            // "g". A size of 0 throws DivideByZeroException.
            return Enumerable.Range(0, str.Length / chunkSize)
                .Select(i => str.Substring(i * chunkSize, chunkSize))
                .ToArray();
        }
    }
}
