using Autodesk.Revit.DB;
using System;
using System.Xml.Serialization;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// Names a Revit parameter so that it can be stored and found again (see ParameterKey.FromIdentifier):
/// by its GUID when it is shared, by its BuiltInParameter number when it is built in, else by its
/// name; and whether it is an instance or a type parameter.
/// </summary>
public class ParameterReference : IParameterIdentifier, IEquatable<ParameterReference>
{
    public ParameterReference()
    {
    }

    public ParameterReference(string identifierString, string name, bool isInstance)
    {
        IdentifierString = identifierString;
        Name = name;
        IsInstance = isInstance;
    }

    [XmlAttribute(AttributeName="Name")]
    public string Name { get; set; }

    [XmlAttribute(AttributeName="Identifier")]
    public string IdentifierString { get; set; }

    [XmlAttribute(AttributeName="IsInstance")]
    public bool IsInstance { get; set; }

    public static ParameterReference FromRevitParameter(Autodesk.Revit.DB.Parameter parameter)
    {
        string identifier;
        if (parameter.IsShared)
            identifier = parameter.GUID.ToString();
        else if (parameter.Definition is InternalDefinition internalDef && internalDef.BuiltInParameter != BuiltInParameter.INVALID)
            identifier = ((int)internalDef.BuiltInParameter).ToString();
        else
            identifier = parameter.Definition.Name;
        return new ParameterReference(identifier, parameter.Definition.Name, !(parameter.Element is ElementType));
    }

    public bool Equals(ParameterReference other)
    {
        return other != null && IdentifierString == other.IdentifierString && IsInstance == other.IsInstance;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ParameterReference);
    }

    public override int GetHashCode()
    {
        return (IdentifierString ?? string.Empty).GetHashCode() ^ IsInstance.GetHashCode();
    }
}
