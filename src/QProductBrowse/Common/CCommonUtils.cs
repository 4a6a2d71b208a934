using System;
using System.Diagnostics;
using System.Globalization;

namespace QProductBrowse.Common
{
    internal static class CCommonUtils
    {
        internal static void logException(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }

        /// <summary>The culture name of a language id (a Windows LCID).</summary>
        internal static string getLanguageCode(short languageId)
        {
            return new CultureInfo(languageId).Name;
        }
    }
}
