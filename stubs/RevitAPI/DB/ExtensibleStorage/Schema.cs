// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.Schema of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage;

/// <summary>A data layout for entities kept on elements; finished schemas are looked up by GUID.</summary>
public partial class Schema
{
	private static readonly Dictionary<Guid, Schema> Schemas = new Dictionary<Guid, Schema>();

	internal readonly List<Field> fields = new List<Field>();

	internal Schema(Guid guid)
	{
		GUID = guid;
	}

	public Guid GUID { get; }

	public string SchemaName { get; internal set; }

	public string VendorId { get; internal set; }

	public string Documentation { get; internal set; }

	public AccessLevel ReadAccessLevel { get; internal set; } = AccessLevel.Public;

	public AccessLevel WriteAccessLevel { get; internal set; } = AccessLevel.Public;

	public bool IsValidObject => true;

	public static Schema Lookup(Guid guid) => Schemas.TryGetValue(guid, out Schema schema) ? schema : null;

	public static IList<Schema> ListSchemas() => Schemas.Values.ToList();

	public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);

	public IList<Field> ListFields() => fields.ToList();

	internal static void Register(Schema schema) => Schemas[schema.GUID] = schema;
}
