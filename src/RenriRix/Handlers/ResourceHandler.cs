using System.Globalization;
using System.Resources;
using RenriRix.Enums;
using RenriRix.Extensions;

namespace RenriRix.Handlers
{
    /// <summary>
    /// The controller's texts by resource code (RenriRix/Texts.resx): for the user (with the error
    /// code in front, in the UI culture) and for the log (invariant).
    /// </summary>
    public static class ResourceHandler
    {
        private static readonly ResourceManager Texts = new ResourceManager("RenriRix.Texts", typeof(ResourceHandler).Assembly);

        public static string GetTextResource(ResourceCode code, bool localized = true)
        {
            return Texts.GetString(code.ToString(), localized ? CultureInfo.CurrentUICulture : CultureInfo.InvariantCulture) ?? code.ToString();
        }

        public static string GetTextResourceLog(ResourceCode code)
        {
            return GetTextResource(code, false);
        }

        /// <summary>
        /// The user's text, with the error code in front when the code has one (e.g. "E0104:
        /// …"); the arguments fill the text's placeholders.
        /// </summary>
        public static string GetTextResourceUI(ResourceCode code, bool localized = true)
        {
            string errorCode = code.GetErrorCode();
            string text = GetTextResource(code, localized);
            return errorCode != null && IncludeErrorCodeInUIMessage(code.GetErrorLevel()) ? $"{errorCode}: {text}" : text;
        }

        public static string GetTextResourceUI(ResourceCode code, params object[] args)
        {
            return string.Format(GetTextResourceUI(code), args);
        }

        /// <summary>
        /// Warnings and errors show their code to the user; information does not.
        /// </summary>
        public static bool IncludeErrorCodeInUIMessage(ErrorLevel level)
        {
            return level > ErrorLevel.INFO;
        }

        public static string GetErrorCode(ResourceCode code)
        {
            return code.GetErrorCode();
        }
    }
}
