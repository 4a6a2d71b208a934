using System;
using System.Collections.Generic;
using System.IO;

namespace Welvidor.BelviLix
{
    public partial class CRevString
    {
        /// <summary>
        /// The string table shipped next to the add-in assembly: one "id&lt;TAB&gt;text" a line,
        /// "\n" in the text standing for a line break. Read once; a missing file gives an empty table.
        /// </summary>
        public const string StringTableFileName = "BelviLix.strings.txt";

        static Dictionary<int, string> s_strings;
        static readonly object s_stringsLock = new object();

        static Dictionary<int, string> strings
        {
            get
            {
                lock (s_stringsLock)
                {
                    if (s_strings == null)
                        s_strings = readStringTable(Path.Combine(Path.GetDirectoryName(typeof(CRevString).Assembly.Location) ?? string.Empty, StringTableFileName));
                    return s_strings;
                }
            }
        }

        static Dictionary<int, string> readStringTable(string path)
        {
            var table = new Dictionary<int, string>();
            if (!File.Exists(path))
                return table;
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0 && int.TryParse(line.Substring(0, tab).Trim(), out int id))
                    table[id] = line.Substring(tab + 1).Replace("\\n", "\n");
            }
            return table;
        }

        /// <summary>
        /// Returns the text of the string table for the id, or strDefault when the table has none.
        /// </summary>
        public static string localStr(int id, string strDefault)
        {
            return strings.TryGetValue(id, out string text) ? text : strDefault;
        }
    }
}
