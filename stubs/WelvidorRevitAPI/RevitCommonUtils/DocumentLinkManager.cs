// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a document's project id and its links to other
// documents, kept in a named data storage element.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.ExtStorage;

namespace Welvidor.RevitCommonUtils;

public partial class DocumentLinkManager
{
	private const string ProjectIdKey = "ProjectId";
	private const string LinkPrefix = "Link:";

	private readonly Document m_doc;
	private readonly string m_storageName;

	public DocumentLinkManager(Document doc, string storageName)
	{
		m_doc = doc;
		m_storageName = storageName;
	}

	private DataStorage storage => ElementIter.DataStorageByName(m_doc, CSchemaFactory.SchemaId_ElementSettings, m_storageName);

	/// <summary>The document's project id, or null when it has none yet.</summary>
	public string ProjectId()
	{
		DataStorage ds = storage;
		return ds == null ? null : new ElementSettings(ds, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings)).GetValue(ProjectIdKey);
	}

	/// <summary>The document's links, or null when it has none stored.</summary>
	public LinkedDocumentSettings DocumentSettings()
	{
		DataStorage ds = storage;
		if (ds == null)
			return null;
		Entity entity = ds.GetEntity(CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
		IDictionary<string, string> values = entity?.Get<IDictionary<string, string>>(CSchemaFactory.ValuesField) ?? new Dictionary<string, string>();
		return new LinkedDocumentSettings(values.Where(p => p.Key.StartsWith(LinkPrefix))
			.ToDictionary(p => p.Key.Substring(LinkPrefix.Length), p => p.Value));
	}

	/// <summary>Stores the document's project id and the path of the linked project (inside the caller's transaction).</summary>
	public void CreateLink(string projectId, string linkedProjectId, string linkedDocumentPath)
	{
		DataStorage ds = storage;
		if (ds == null)
		{
			ds = DataStorage.Create(m_doc);
			ds.Name = m_storageName;
		}
		ElementSettings settings = new ElementSettings(ds, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
		settings.SetValue(ProjectIdKey, projectId);
		settings.SetValue(LinkPrefix + linkedProjectId, linkedDocumentPath);
		settings.SaveSettings();
	}
}
