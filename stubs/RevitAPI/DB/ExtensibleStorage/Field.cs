// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.Field of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB.ExtensibleStorage;

public partial class Field
{
	internal Field(Schema schema, string fieldName, ContainerType containerType, Type keyType, Type valueType)
	{
		Schema = schema;
		FieldName = fieldName;
		ContainerType = containerType;
		KeyType = keyType;
		ValueType = valueType;
	}

	public Schema Schema { get; }

	public string FieldName { get; }

	public ContainerType ContainerType { get; }

	public Type KeyType { get; }

	public Type ValueType { get; }

	public string Documentation { get; internal set; }

	public bool IsValidObject => true;
}
