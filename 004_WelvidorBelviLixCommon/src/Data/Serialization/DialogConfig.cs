using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// The saved state of one dialog in the user config: its id, the version of its state, its string
/// items and the configs of its nested view models.
/// </summary>
public partial class DialogConfig
{
    public DialogConfig()
    {
        Items = new List<DialogConfigItem>();
    }

    public DialogConfig(string id, string version) : this()
    {
        Id = id;
        Version = version;
    }

    [XmlAttribute(AttributeName="Id")]
    public string Id { get; set; }

    [XmlAttribute(AttributeName="Version")]
    public string Version { get; set; }

    [XmlArray("Items")]
    [XmlArrayItem("Item")]
    public List<DialogConfigItem> Items { get; set; }

    [XmlArray("NestedConfigs")]
    [XmlArrayItem("DialogConfig")]
    public List<DialogConfig> NestedConfigs { get; set; }
}
