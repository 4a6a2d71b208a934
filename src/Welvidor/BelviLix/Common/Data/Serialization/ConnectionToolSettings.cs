using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The connection tool's chosen elbow and branch angles, stored in the document.
    /// </summary>
    [XmlRoot(ElementName = "ConnectionToolSettings")]
    public class ConnectionToolSettings : SerializeXmlBase
    {
        public ConnectionToolSettings()
        {
            ElbowAngles = new List<Angle>();
            BranchAngles = new List<Angle>();
        }

        [XmlArray(ElementName = "ElbowAngles")]
        public List<Angle> ElbowAngles { get; set; }

        [XmlArray(ElementName = "BranchAngles")]
        public List<Angle> BranchAngles { get; set; }
    }
}
