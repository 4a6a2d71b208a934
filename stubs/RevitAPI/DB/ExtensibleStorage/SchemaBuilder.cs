// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB.ExtensibleStorage;

public partial class SchemaBuilder
{
	private readonly Schema schema;

	public SchemaBuilder(Guid guid)
	{
		schema = new Schema(guid);
	}

	public SchemaBuilder SetSchemaName(string schemaName)
	{
		schema.SchemaName = schemaName;
		return this;
	}

	public SchemaBuilder SetVendorId(string vendorId)
	{
		schema.VendorId = vendorId;
		return this;
	}

	public SchemaBuilder SetDocumentation(string documentation)
	{
		schema.Documentation = documentation;
		return this;
	}

	public SchemaBuilder SetReadAccessLevel(AccessLevel accessLevel)
	{
		schema.ReadAccessLevel = accessLevel;
		return this;
	}

	public SchemaBuilder SetWriteAccessLevel(AccessLevel accessLevel)
	{
		schema.WriteAccessLevel = accessLevel;
		return this;
	}

	/// <summary>
	/// Fields are added even when the schema already has one of the same name, whereas Revit's
	/// field adders throw ArgumentException for a duplicate field name.
	/// </summary>
	private FieldBuilder Add(string fieldName, ContainerType containerType, Type keyType, Type valueType)
	{
		Field field = new Field(schema, fieldName, containerType, keyType, valueType);
		schema.fields.Add(field);
		return new FieldBuilder(field);
	}

	public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Simple, null, fieldType);

	public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Array, null, fieldType);

	public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(fieldName, ContainerType.Map, keyType, valueType);

	public Schema Finish()
	{
		Schema.Register(schema);
		return schema;
	}
}
