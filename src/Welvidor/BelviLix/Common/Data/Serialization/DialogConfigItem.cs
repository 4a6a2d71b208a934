using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// One saved value of a dialog: the id of the view model property and its value as text.
/// </summary>
public class DialogConfigItem
{
    public DialogConfigItem()
    {
    }

    public DialogConfigItem(string id, string value)
    {
        Id = id;
        Value = value;
    }

    [XmlAttribute(AttributeName="Id")]
    public string Id { get; set; }

    [XmlAttribute(AttributeName="Value")]
    public string Value { get; set; }
}
