using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// Root document of a parameter mapping file.
/// </summary>
[XmlRoot(ElementName="ParameterMap")]
public class ParameterMap : SerializeXmlBase
{
}
