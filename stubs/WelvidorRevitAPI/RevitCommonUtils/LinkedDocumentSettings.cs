// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): which documents a document links to, by project id.
using System.Collections.Generic;

namespace Welvidor.RevitCommonUtils;

public partial class LinkedDocumentSettings
{
	private readonly IDictionary<string, string> m_paths;

	internal LinkedDocumentSettings(IDictionary<string, string> pathsByProjectId)
	{
		m_paths = pathsByProjectId;
	}

	/// <summary>The path of the linked document with the project id, or null.</summary>
	public string LinkedDocumentPath(string projectId) => m_paths.TryGetValue(projectId, out string path) ? path : null;
}
