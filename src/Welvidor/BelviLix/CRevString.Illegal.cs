using System.IO;
using System.Text;

namespace Welvidor.BelviLix
{
    public partial class CRevString
    {
        /// <summary>
        /// Characters Revit does not allow in element names.
        /// </summary>
        private const string illegalRevitCharacters = "\\:{}[]|;<>?`~";

        /// <summary>
        /// Replaces each character Revit does not allow in a name with an underscore.
        /// </summary>
        public static string replaceIllegalRevitCharacters(string name)
        {
            return replaceCharacters(name, illegalRevitCharacters);
        }

        /// <summary>
        /// Replaces each character that a family (.rfa) name may not hold, as a Revit name or as a
        /// file name, with an underscore.
        /// </summary>
        public static string replaceIllegalRfaCharacters(string name)
        {
            return replaceCharacters(name, illegalRevitCharacters + new string(Path.GetInvalidFileNameChars()));
        }

        private static string replaceCharacters(string name, string illegal)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            var builder = new StringBuilder(name);
            for (int i = 0; i < builder.Length; i++)
            {
                if (illegal.IndexOf(builder[i]) >= 0)
                {
                    builder[i] = '_';
                }
            }
            return builder.ToString();
        }
    }
}
