using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// One mapping of a parameter map file: the local parameter, the remote parameter it is mapped to
/// and the part classes the mapping applies to.
/// </summary>
public class ParameterMapItem
{
    [XmlElement(ElementName="Local")]
    public ParameterReference Local { get; set; }

    [XmlElement(ElementName="Remote")]
    public ParameterReference Remote { get; set; }

    [XmlElement(ElementName="PartClass")]
    public List<long> PartClasses { get; set; } = new List<long>();
}
