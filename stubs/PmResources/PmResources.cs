// Replaces the maker's PmResources class (PmResources library): looks texts up by key in the resource table shipped with this assembly.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PmResources
{
    public static partial class PmResources
    {
        private static Dictionary<string, string> s_texts;

        /// <summary>The table's text for the key, or null when the table has none.</summary>
        public static string getResText(string key)
        {
            return key != null && Texts.TryGetValue(key, out string text) && text.Length > 0 ? text : null;
        }

        private static Dictionary<string, string> Texts
        {
            get
            {
                if (s_texts == null)
                    s_texts = Load();
                return s_texts;
            }
        }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            using (Stream stream = typeof(PmResources).Assembly.GetManifestResourceStream("PmResources.Strings.txt"))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int eq = line.IndexOf('=');
                    if (line.StartsWith("#") || eq <= 0)
                        continue;
                    texts[line.Substring(0, eq)] = Unescape(line.Substring(eq + 1));
                }
            }
            return texts;
        }

        private static string Unescape(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    char c = text[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
                }
                else
                    sb.Append(text[i]);
            }
            return sb.ToString();
        }
    }
}
