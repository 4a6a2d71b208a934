using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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

    /// <summary>The item's text read back as T (invariant culture); false when missing or unreadable.</summary>
    public bool TryGetValue<T>(string id, out T value)
    {
        value = default(T);
        DialogConfigItem item = Items?.FirstOrDefault(x => x.Id == id);
        if (item == null || item.Value == null)
            return false;
        try
        {
            value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), item.Value)
                : (T)Convert.ChangeType(item.Value, typeof(T), CultureInfo.InvariantCulture);
            return true;
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>Stores the value as invariant text under id, replacing an item with the same id.</summary>
    public void SetValue(string id, object value)
    {
        string text = Convert.ToString(value, CultureInfo.InvariantCulture);
        DialogConfigItem item = Items.FirstOrDefault(x => x.Id == id);
        if (item != null)
            item.Value = text;
        else
            Items.Add(new DialogConfigItem(id, text));
    }
}
