// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): helpers for links between documents.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public static partial class ConnectionNodeLinkUtils
{
	/// <summary>The path a link names the document by: the central model's for a workshared document, else its own.</summary>
	public static string DocumentPath(Document doc)
	{
		return doc.IsWorkshared ? ModelPathUtils.ConvertModelPathToUserVisiblePath(ModelPathUtils.ConvertUserVisiblePathToModelPath(doc.PathName)) : doc.PathName;
	}
}
