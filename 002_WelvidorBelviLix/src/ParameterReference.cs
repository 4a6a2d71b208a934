using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Names a parameter the way CElementParameters finds it again: a shared parameter by its
    /// GUID, a built-in one by its integer id, any other by its name; and whether it is an
    /// instance or a type parameter.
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

        [XmlAttribute(AttributeName = "Id")]
        public string IdentifierString { get; set; }

        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "IsInstance")]
        public bool IsInstance { get; set; }

        public static ParameterReference FromRevitParameter(Autodesk.Revit.DB.Parameter parameter)
        {
            string id;
            InternalDefinition internalDefinition = parameter.Definition as InternalDefinition;
            if (parameter.IsShared)
                id = parameter.GUID.ToString();
            else if (internalDefinition != null && internalDefinition.BuiltInParameter != BuiltInParameter.INVALID)
                id = ((int)internalDefinition.BuiltInParameter).ToString();
            else
                id = parameter.Definition.Name;
            return new ParameterReference(id, parameter.Definition.Name, !(parameter.Element is ElementType));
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
}
