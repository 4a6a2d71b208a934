using System.Collections.Generic;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;

namespace DalneNex.Connect.Revit.ELTEZA.Settings
{
    /// <summary>
    /// The ELTEZA module's settings (Settings/ELTEZA.json).
    /// </summary>
    public class AppSettings : CommonSettings
    {
        public string ManufacturerName { get; set; }

        /// <summary>
        /// Marks the elements that the module's inserts write to.
        /// </summary>
        public string ElementKey { get; set; }

        public void ApplyFeatureInfosToButtons(List<ConnectFeatureInfo> featureInfos)
        {
            Buttons.ApplyChanges(featureInfos);
        }
    }
}
