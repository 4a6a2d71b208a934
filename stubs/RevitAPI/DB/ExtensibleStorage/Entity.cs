// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.Entity of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage;

/// <summary>Values of a schema's fields, kept on an element with SetEntity.</summary>
public partial class Entity
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public Entity()
	{
	}

	public Entity(Schema schema)
	{
		Schema = schema;
	}

	public Entity(System.Guid schemaGuid)
		: this(Schema.Lookup(schemaGuid))
	{
	}

	public Schema Schema { get; }

	public bool IsValidObject => true;

	public bool IsValid() => Schema != null;

	public T Get<T>(string fieldName) => values.TryGetValue(fieldName, out object value) ? (T)value : default(T);

	public T Get<T>(Field field) => Get<T>(field.FieldName);

	/// <summary>
	/// Here and in the Set overloads below, the unit argument is ignored, so values come back as
	/// stored, while Revit converts between that unit and its internal units.
	/// </summary>
	public T Get<T>(string fieldName, ForgeTypeId unitTypeId) => Get<T>(fieldName);

	public T Get<T>(Field field, ForgeTypeId unitTypeId) => Get<T>(field.FieldName);

	public void Set<T>(string fieldName, T value) => values[fieldName] = value;

	public void Set<T>(Field field, T value) => Set(field.FieldName, value);

	public void Set<T>(string fieldName, T value, ForgeTypeId unitTypeId) => Set(fieldName, value);

	public void Set<T>(Field field, T value, ForgeTypeId unitTypeId) => Set(field.FieldName, value);

	public void Clear(string fieldName) => values.Remove(fieldName);

	internal Entity Copy()
	{
		Entity copy = new Entity(Schema);
		foreach (KeyValuePair<string, object> pair in values)
		{
			copy.values[pair.Key] = pair.Value;
		}
		return copy;
	}
}
