// Replaces the maker's Revit helper library (Welvidor.RevitAPI.ExtStorage): named text settings kept on an element.
using System.Collections.Generic;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.RevitAPI.ExtStorage;
using Element = Autodesk.Revit.DB.Element;

/// <summary>Reads the element's settings of the schema on creation; SaveSettings writes them back to the element.</summary>
public partial class ElementSettings
{
	private readonly Element m_element;
	private readonly Schema m_schema;
	private readonly Dictionary<string, string> m_values;

	public ElementSettings(Element element, Schema schema)
	{
		m_element = element;
		m_schema = schema;
		Entity entity = element.GetEntity(schema);
		IDictionary<string, string> stored = entity != null && entity.IsValid() ? entity.Get<IDictionary<string, string>>(CSchemaFactory.ValuesField) : null;
		m_values = stored == null ? new Dictionary<string, string>() : new Dictionary<string, string>(stored);
	}

	/// <summary>The value of the name, or null.</summary>
	public string GetValue(string name) => m_values.TryGetValue(name, out string v) ? v : null;

	public void SetValue(string name, string value) => m_values[name] = value;

	/// <summary>Writes the settings to the element (inside the caller's transaction).</summary>
	public void SaveSettings()
	{
		Entity entity = new Entity(m_schema);
		entity.Set<IDictionary<string, string>>(CSchemaFactory.ValuesField, new Dictionary<string, string>(m_values));
		m_element.SetEntity(entity);
	}
}
