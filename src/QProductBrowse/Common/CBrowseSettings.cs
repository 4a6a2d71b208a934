using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QProductBrowse.Common
{
    /// <summary>
    /// What the browser opens with and what the user changes in it: the product source (a local
    /// folder of product files or the cloud folder), part classes, market area, language and which
    /// selections are allowed.
    /// </summary>
    public class CBrowseSettings
    {
        public bool familySelectionAllowed = true;
        public bool sizeSelectionAllowed = true;

        public short languageId = (short)CultureInfo.CurrentUICulture.LCID;

        public CloudMode cloudMode = CloudMode.Local;
        public string localFolder = "";
        /// <summary>The cloud product folder; the browser's telemetry goes to its "telemetry" path.</summary>
        public string webFolder = "http://localhost:8017/qproducts";

        /// <summary>The part classes browsed; the first is the primary one.</summary>
        public List<int> partClassIds = new List<int>();

        /// <summary>Market area codes and their names; products listed for other areas are left out.</summary>
        public Dictionary<string, string> marketAreas = new Dictionary<string, string>();
        public string marketArea = "";

        public List<string> marketAreaNames
        {
            get { return marketAreas.Values.ToList(); }
        }

        public string marketAreaCodeByName(string name)
        {
            return marketAreas.FirstOrDefault(kvp => kvp.Value == name).Key ?? "";
        }

        public string marketAreaNameByCode(string code)
        {
            string name;
            return code != null && marketAreas.TryGetValue(code, out name) ? name : null;
        }
    }
}
