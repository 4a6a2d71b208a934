using Autodesk.Revit.DB;
using System.Xml.Serialization;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// Names a Revit parameter so that it can be stored: by its GUID when it is shared, by its
/// BuiltInParameter when it is built in, else by its name.
/// </summary>
public class ParameterReference : IParameterIdentifier
{
    public ParameterReference()
    {
    }

    [XmlAttribute(AttributeName="Name")]
    public string Name { get; set; }

    [XmlAttribute(AttributeName="Identifier")]
    public string IdentifierString { get; set; }

    public static ParameterReference FromRevitParameter(Autodesk.Revit.DB.Parameter parameter)
    {
        string identifier;
        if (parameter.IsShared)
            identifier = parameter.GUID.ToString();
        else if (parameter.Definition is InternalDefinition internalDef && internalDef.BuiltInParameter != BuiltInParameter.INVALID)
            identifier = internalDef.BuiltInParameter.ToString();
        else
            identifier = parameter.Definition.Name;
        return new ParameterReference() { Name = parameter.Definition.Name, IdentifierString = identifier };
    }
}
