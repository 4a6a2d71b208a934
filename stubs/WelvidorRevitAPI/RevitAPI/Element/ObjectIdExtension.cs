// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): an element's ObjectId in a scope.
using Autodesk.Revit.DB;
using RevitElement = Autodesk.Revit.DB.Element;

namespace Welvidor.RevitAPI.Element;

public static partial class ObjectIdExtension
{
	/// <summary>The element's id: project-wide scopes pair the project (document title) with the unique id;
	/// document scopes pair this session's document with it.</summary>
	public static ObjectId GetObjectId(this RevitElement element, ObjectIdScope scope = ObjectIdScope.Global)
	{
		if (element == null)
			return ObjectId.Empty;
		Autodesk.Revit.DB.Document doc = element.Document;
		string projectId = scope == ObjectIdScope.Global || scope == ObjectIdScope.Project
			? doc?.Title ?? string.Empty
			: doc?.GetHashCode().ToString() ?? string.Empty;
		return new ObjectId(projectId, element.UniqueId, element.Id);
	}
}
