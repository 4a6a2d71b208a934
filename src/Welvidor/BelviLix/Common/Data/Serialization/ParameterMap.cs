using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// Root document of a parameter mapping file.
/// </summary>
[XmlRoot(ElementName="ParameterMap")]
public partial class ParameterMap : SerializeXmlBase
{
    private const string CurrentFormat = "1.0";

    /// <summary>The format string that a mapping file of this version carries.</summary>
    public static string Formatting()
    {
        return CurrentFormat;
    }

    /// <summary>The map read from the file; an empty map (no format) when it can't be read.</summary>
    public static ParameterMap Create(string filePath)
    {
        return FromXmlFile<ParameterMap>(filePath) ?? new ParameterMap();
    }
}
