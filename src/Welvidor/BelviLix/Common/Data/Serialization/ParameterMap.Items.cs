using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;

public partial class ParameterMap
{
    /// <summary>The mappings of the file, one local and one remote parameter for a set of part classes each.</summary>
    [XmlElement(ElementName="Item")]
    public List<ParameterMapItem> Items { get; set; } = new List<ParameterMapItem>();
}
