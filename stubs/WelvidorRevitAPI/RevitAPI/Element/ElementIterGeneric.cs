// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): typed walks over the elements a document holds.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitElement = Autodesk.Revit.DB.Element;

namespace Welvidor.RevitAPI.Element;
using Element = Autodesk.Revit.DB.Element;

using Document = Autodesk.Revit.DB.Document;

public static partial class ElementIterGeneric
{
	/// <summary>Every element of the class T.</summary>
	public static List<T> Elements<T>(Document doc) where T : RevitElement
	{
		return new FilteredElementCollector(doc).ToElements().OfType<T>().ToList();
	}

	/// <summary>A collector narrowed to the class T, for further filtering.</summary>
	public static FilteredElementCollector ElementsCollector<T>(Document doc) where T : RevitElement
	{
		return new FilteredElementCollector(doc).OfClass(typeof(T));
	}

	/// <summary>Element types of the class T.</summary>
	public static List<T> ElementTypes<T>(Document doc) where T : ElementType
	{
		return Elements<T>(doc);
	}

	/// <summary>Element types of the class T in a category.</summary>
	public static List<T> ElementTypes<T>(Document doc, BuiltInCategory category) where T : ElementType
	{
		return Elements<T>(doc).Where(t => t.Category != null && t.Category.Id.GetValue() == (long)category).ToList();
	}

	/// <summary>Element types of the class T with the given name.</summary>
	public static List<T> ElementTypes<T>(Document doc, string name) where T : ElementType
	{
		return Elements<T>(doc).Where(t => t.Name == name).ToList();
	}

	/// <summary>The element of the id as a T, or null when there is none or it is of another class.</summary>
	public static T FetchElement<T>(Document doc, ElementId id) where T : RevitElement
	{
		if (doc == null || id == null || id == ElementId.InvalidElementId)
			return null;
		return doc.GetElement(id) as T;
	}
}
