using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Container of all saved IFC export configurations, rooted at IFCExportConfigurations.
    /// </summary>
    [XmlRoot(ElementName = "IFCExportConfigurations")]
    public class CRevIFCExportConfigurations : Welvidor.BelviLix.CRevSerializeXmlBase
    {
        public CRevIFCExportConfigurations(Boolean fromScratch)
        {
            // Format tag written with the saved data.
            base.format = "241";

            // Initialize here when created from scratch.
            // Otherwise it would append on every use.
            if (fromScratch)
            {
                items = new List<CRevIFCExportConfiguration>();
            }
        }

        public CRevIFCExportConfigurations() : this(false)
        {
        }

        [XmlElement(ElementName = "Configuration", IsNullable = false)]
        public List<CRevIFCExportConfiguration> items { get; set; }

        /// <summary>
        /// Update storey data in all configurations.
        /// </summary>
        /// <param name="levels">Actual levels from Revit project</param>
        public void updateStoreyData(List<Autodesk.Revit.DB.Level> levels)
        {
            CRevIFCExportConfiguration conf = null;

            foreach (var item in items)
            {
                conf = item;
                conf.updateStoreyData(levels);
            }

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Static helper method to deserialize lists from xml
        /// </summary>
        /// <param name="data">Xml data</param>
        /// <returns>Export configurations container or null on fail</returns>
        public static CRevIFCExportConfigurations fromXmlString(string data)
        {
            CRevIFCExportConfigurations rlist = fromXmlString<CRevIFCExportConfigurations>(data);
            return rlist;
        }
    }
}
