// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): walks the elements a document holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Geometry;
using RevitElement = Autodesk.Revit.DB.Element;
using RevitFamily = Autodesk.Revit.DB.Family;
using RevitFamilySymbol = Autodesk.Revit.DB.FamilySymbol;
using RevitFamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using RevitMechanicalSystem = Autodesk.Revit.DB.Mechanical.MechanicalSystem;

namespace Welvidor.RevitAPI.Element;
using View = Autodesk.Revit.DB.View;
using Element = Autodesk.Revit.DB.Element;

using Document = Autodesk.Revit.DB.Document;

public static partial class ElementIter
{
	private static IEnumerable<RevitElement> all(Document doc, ElementId viewId = null)
	{
		return (viewId == null ? new FilteredElementCollector(doc) : new FilteredElementCollector(doc, viewId)).ToElements();
	}

	/// <summary>A placed element: not a type and not a family (which carries its category too).</summary>
	private static bool isInstance(RevitElement e) => !(e is ElementType) && !(e is RevitFamily);

	private static bool isOf(RevitElement e, BuiltInCategory category)
	{
		return e.Category != null && e.Category.Id.GetValue() == (long)category;
	}

	/// <summary>Instances (not types) of a category.</summary>
	public static List<RevitElement> ElementInstances(Document doc, BuiltInCategory category)
	{
		return all(doc).Where(e => isInstance(e) && isOf(e, category)).ToList();
	}

	/// <summary>Instances of a category that the view shows.</summary>
	public static List<RevitElement> ElementInstances(Document doc, BuiltInCategory category, ElementId viewId)
	{
		return all(doc, viewId).Where(e => isInstance(e) && isOf(e, category)).ToList();
	}

	public static List<RevitElement> ElementInstances(Document doc, IEnumerable<BuiltInCategory> categories)
	{
		return ElementInstances(doc, categories, true);
	}

	public static List<RevitElement> ElementInstances(Document doc, IEnumerable<BuiltInCategory> categories, ElementId viewId)
	{
		var set = new HashSet<BuiltInCategory>(categories);
		return all(doc, viewId).Where(e => isInstance(e) && e.Category != null && set.Contains(e.Category.Id.GetCategoryValue())).ToList();
	}

	/// <summary>Instances of the categories; direct shapes only when allowed.</summary>
	public static List<RevitElement> ElementInstances(Document doc, IEnumerable<BuiltInCategory> categories, bool allowDirectShapes)
	{
		var set = new HashSet<BuiltInCategory>(categories);
		return all(doc).Where(e => isInstance(e) && e.Category != null && set.Contains(e.Category.Id.GetCategoryValue())
			&& (allowDirectShapes || !(e is DirectShape))).ToList();
	}

	/// <summary>Elements of the given classes that the view shows.</summary>
	public static List<RevitElement> ElementInstances(Document doc, ElementId viewId, IEnumerable<Type> types)
	{
		var list = types.ToList();
		return all(doc, viewId).Where(e => list.Any(t => t.IsInstanceOfType(e))).ToList();
	}

	/// <summary>Instances whose bounding box holds the point.</summary>
	public static List<RevitElement> ElementInstances(Document doc, XYZ point)
	{
		var result = new List<RevitElement>();
		foreach (RevitElement e in all(doc))
		{
			if (!isInstance(e))
				continue;
			BoundingBoxXYZ box = e.get_BoundingBox(null);
			if (box != null && new BoundingBox(box).IsPointInBoundingBox(point))
				result.Add(e);
		}
		return result;
	}

	/// <summary>Instances of a category whose bounding box meets the given box.</summary>
	public static List<RevitElement> ElementInstancesIntersecting(Document doc, BoundingBoxXYZ box, BuiltInCategory category)
	{
		var result = new List<RevitElement>();
		var area = new BoundingBox(box);
		foreach (RevitElement e in ElementInstances(doc, category))
		{
			BoundingBoxXYZ b = e.get_BoundingBox(null);
			if (b != null && new BoundingBox(b).Intersects(area))
				result.Add(e);
		}
		return result;
	}

	/// <summary>Instances of a category in the view whose bounding box meets the box of one of the curves.</summary>
	public static List<RevitElement> ElementInstancesIntersecting(Document doc, CurveArray curves, BuiltInCategory category, ElementId viewId)
	{
		var result = new List<RevitElement>();
		foreach (RevitElement e in ElementInstances(doc, category, viewId))
		{
			BoundingBoxXYZ b = e.get_BoundingBox(null);
			if (b == null)
				continue;
			var elementBox = new BoundingBox(b);
			foreach (Curve c in curves)
			{
				if (elementBox.Intersects(new BoundingBox(c.GetEndPoint(0), c.GetEndPoint(1))))
				{
					result.Add(e);
					break;
				}
			}
		}
		return result;
	}

	/// <summary>Instances of the categories in the view whose bounding box meets the box of one of the curves.</summary>
	public static List<Element> ElementInstancesIntersecting(Document doc, CurveArray curves, IEnumerable<BuiltInCategory> categories, ElementId viewId)
	{
		return categories.SelectMany(c => ElementInstancesIntersecting(doc, curves, c, viewId)).ToList();
	}

	/// <summary>Every element of a category, types and instances.</summary>
	public static List<RevitElement> Elements(Document doc, BuiltInCategory category)
	{
		return all(doc).Where(e => isOf(e, category)).ToList();
	}

	/// <summary>Element types of a category.</summary>
	public static List<ElementType> ElementTypes(Document doc, BuiltInCategory category)
	{
		return ElementIterGeneric.ElementTypes<ElementType>(doc, category);
	}

	/// <summary>Element types of a category with the given name.</summary>
	public static List<ElementType> ElementTypes(Document doc, BuiltInCategory category, string name)
	{
		return ElementTypes(doc, category).Where(t => t.Name == name).ToList();
	}

	/// <summary>The data storage element holding an entity of the schema under the given name, or null.</summary>
	public static DataStorage DataStorageByName(Document doc, Guid schemaId, string name)
	{
		foreach (DataStorage ds in all(doc).OfType<DataStorage>())
		{
			if (ds.Name == name && ds.GetEntitySchemaGuids().Contains(schemaId))
				return ds;
		}
		return null;
	}

	public static RevitFamily Family(Document doc, string familyName)
	{
		return all(doc).OfType<RevitFamily>().FirstOrDefault(f => f.Name == familyName);
	}

	/// <summary>The family of the name whose category is the given one.</summary>
	public static RevitFamily Family(Document doc, BuiltInCategory category, string familyName)
	{
		return all(doc).OfType<RevitFamily>().FirstOrDefault(f => f.Name == familyName
			&& (f.FamilyCategory == null || f.FamilyCategory.Id.GetValue() == (long)category));
	}

	public static RevitFamilySymbol FamilySymbol(Document doc, string familyName, string typeName)
	{
		return all(doc).OfType<RevitFamilySymbol>().FirstOrDefault(s => s.Name == typeName && s.Family != null && s.Family.Name == familyName);
	}

	public static RevitFamilySymbol FamilySymbol(Document doc, BuiltInCategory category, string familyName, string typeName)
	{
		return all(doc).OfType<RevitFamilySymbol>().FirstOrDefault(s => isOf(s, category) && s.Name == typeName
			&& s.Family != null && s.Family.Name == familyName);
	}

	/// <summary>The first placed instance of the family type.</summary>
	public static RevitFamilyInstance FamilyInstance(Document doc, BuiltInCategory category, string familyName, string typeName)
	{
		return all(doc).OfType<RevitFamilyInstance>().FirstOrDefault(i => isOf(i, category) && i.Symbol != null
			&& i.Symbol.Name == typeName && i.Symbol.Family != null && i.Symbol.Family.Name == familyName);
	}

	/// <summary>Views of the type (templates left out).</summary>
	public static List<View> ViewInstances(Document doc, BuiltInCategory category, ViewType viewType)
	{
		return all(doc).OfType<View>().Where(v => v.ViewType == viewType && !v.IsTemplate).ToList();
	}

	public static List<PipingSystem> PipingSystems(Document doc)
	{
		return ElementIterGeneric.Elements<PipingSystem>(doc);
	}

	public static List<RevitMechanicalSystem> MechanicalSystems(Document doc)
	{
		return ElementIterGeneric.Elements<RevitMechanicalSystem>(doc);
	}

	public static List<MechanicalSystemType> MechanicalSystemTypes(Document doc)
	{
		return ElementIterGeneric.Elements<MechanicalSystemType>(doc);
	}

	public static List<PipingSystemType> PipingSystemTypes(Document doc, MEPSystemClassification classification)
	{
		return all(doc).OfType<PipingSystemType>().Where(t => t.SystemClassification == classification).ToList();
	}

	/// <summary>The mechanical system of the duct system kind whose name ends with the suffix, or null.</summary>
	public static RevitMechanicalSystem MechanicalSystem(Document doc, DuctSystemType systemType, string suffix)
	{
		return MechanicalSystems(doc).FirstOrDefault(s => s.SystemType == systemType
			&& (string.IsNullOrEmpty(suffix) || s.Name.EndsWith(suffix)));
	}

	/// <summary>The MEP systems of a discipline, keyed by the id of their system type.</summary>
	public static Dictionary<ElementId, List<MEPSystem>> MEPSystemsOfSystemTypeMapping(Document doc, ViewDiscipline discipline)
	{
		var map = new Dictionary<ElementId, List<MEPSystem>>();
		foreach (MEPSystem system in all(doc).OfType<MEPSystem>())
		{
			bool fits = discipline == ViewDiscipline.Mechanical ? system is RevitMechanicalSystem
				: discipline == ViewDiscipline.Plumbing ? system is PipingSystem : true;
			if (!fits)
				continue;
			ElementId typeId = system.GetTypeId();
			if (!map.TryGetValue(typeId, out var list))
				map[typeId] = list = new List<MEPSystem>();
			list.Add(system);
		}
		return map;
	}
}
