/*
 * Per-user settings document holding a list of dialog configurations. They are serialized under a
 * DialogConfigs element, one DialogConfig element per entry, and both constructors start with an
 * empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
[XmlRoot(ElementName="UserConfig")]
public class UserConfig : SerializeXmlBase
{
    [XmlArray("DialogConfigs")]
    [XmlArrayItem("DialogConfig")]
    public List<DialogConfig> DialogConfigs { get; set; }

    public UserConfig()
    {
        DialogConfigs = new List<DialogConfig>();
    }

    public UserConfig(string app, string version) : base(app, version)
    {
        DialogConfigs = new List<DialogConfig>();
    }
}
