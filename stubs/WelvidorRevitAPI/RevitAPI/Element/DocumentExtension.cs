// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): small helpers on documents.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using RevitElement = Autodesk.Revit.DB.Element;

namespace Welvidor.RevitAPI.Element;
using View = Autodesk.Revit.DB.View;
using Document = Autodesk.Revit.DB.Document;

public static partial class DocumentExtension
{
	/// <summary>The id of the element with the unique id, or the invalid id.</summary>
	public static ElementId GetElementId(this Document doc, string uniqueId)
	{
		RevitElement e = string.IsNullOrEmpty(uniqueId) ? null : doc.GetElement(uniqueId);
		return e?.Id ?? ElementId.InvalidElementId;
	}

	/// <summary>The element an ObjectId names: by its unique id, else by its element id.</summary>
	public static RevitElement GetElement(this Document doc, ObjectId objectId)
	{
		if (objectId == null || objectId.IsEmpty)
			return null;
		return doc.GetElement(objectId.UniqueId) ?? (objectId.ElementId.IsValidId() ? doc.GetElement(objectId.ElementId) : null);
	}

	public static DataStorage DataStorageByName(this Document doc, Guid schemaId, string name) => ElementIter.DataStorageByName(doc, schemaId, name);

	public static List<ElementType> ElementTypes(this Document doc, BuiltInCategory category) => ElementIter.ElementTypes(doc, category);

	public static T FetchElement<T>(this Document doc, ElementId id) where T : RevitElement => ElementIterGeneric.FetchElement<T>(doc, id);

	/// <summary>Every view of the document (a family document's views too).</summary>
	public static List<View> ViewInstances(this Document doc) => ElementIterGeneric.Elements<View>(doc);

	/// <summary>The highest level at or below the elevation (only building stories if asked); the lowest level when all are above.</summary>
	public static Level SolveLevelOfElevation(this Document doc, List<Level> levels, double elevation, bool onlyStories)
	{
		IEnumerable<Level> candidates = levels.Where(l => !onlyStories || l.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY)?.AsInteger() != 0)
			.OrderBy(l => l.Elevation).ToList();
		return candidates.LastOrDefault(l => l.Elevation <= elevation + 1e-9) ?? candidates.FirstOrDefault();
	}

	/// <summary>The central model's path of a workshared document, or null.</summary>
	public static ModelPath GetWorksharingCentralModelPathSafe(this Document doc)
	{
		return doc != null && doc.IsWorkshared ? ModelPathUtils.ConvertUserVisiblePathToModelPath(doc.PathName) : null;
	}

	/// <summary>Whether the element may be edited; the invalid id always may.</summary>
	public static bool PermissionToEditElement(this Document doc, ElementId elemId)
	{
		if (elemId == null || elemId == ElementId.InvalidElementId)
			return true;
		return !doc.IsReadOnly && doc.GetElement(elemId) != null;
	}
}
