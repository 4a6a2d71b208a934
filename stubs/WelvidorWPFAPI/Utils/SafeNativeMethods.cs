// Replaces Welvidor.WPFAPI's SafeNativeMethods (maker's WPF library): StrCmpLogicalW's natural string order, written in managed code so it runs off Windows too.
namespace Welvidor.WPFAPI.Utils
{
    public static partial class SafeNativeMethods
    {
        /// <summary>Compares as Windows Explorer sorts names: digit runs by numeric value, letters case-insensitively.</summary>
        public static int StrCmpLogicalW(string psz1, string psz2)
        {
            if (psz1 == null || psz2 == null)
                return psz1 == null ? (psz2 == null ? 0 : -1) : 1;
            int i = 0, j = 0;
            while (i < psz1.Length && j < psz2.Length)
            {
                if (char.IsDigit(psz1[i]) && char.IsDigit(psz2[j]))
                {
                    int si = i, sj = j;
                    while (i < psz1.Length && char.IsDigit(psz1[i])) i++;
                    while (j < psz2.Length && char.IsDigit(psz2[j])) j++;
                    string a = psz1.Substring(si, i - si).TrimStart('0'), b = psz2.Substring(sj, j - sj).TrimStart('0');
                    if (a.Length != b.Length)
                        return a.Length < b.Length ? -1 : 1;
                    int c = string.CompareOrdinal(a, b);
                    if (c != 0)
                        return c < 0 ? -1 : 1;
                }
                else
                {
                    int c = string.Compare(psz1[i].ToString(), psz2[j].ToString(), System.StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0)
                        return c < 0 ? -1 : 1;
                    i++;
                    j++;
                }
            }
            return (psz1.Length - i).CompareTo(psz2.Length - j);
        }
    }
}
