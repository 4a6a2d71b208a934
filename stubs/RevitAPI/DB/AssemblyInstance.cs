// Stand-in for Autodesk.Revit.DB.AssemblyInstance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class AssemblyInstance : Element
{
	internal readonly List<ElementId> memberIds = new List<ElementId>();

	public ElementId NamingCategoryId { get; set; } = ElementId.InvalidElementId;

	public ICollection<ElementId> GetMemberIds() => memberIds.ToList();

	/// <summary>
	/// Translation only; Revit's transform also carries the instance's rotation.
	/// </summary>
	public Transform GetTransform() => Location is LocationPoint p ? Transform.CreateTranslation(p.Point) : Transform.Identity;

	/// <summary>
	/// namingCategoryId is ignored here; Revit checks the elements against it.
	/// </summary>
	public static bool AreElementsValidForAssembly(Document document, ICollection<ElementId> elementIds, ElementId namingCategoryId) =>
		elementIds.Count > 0 && elementIds.All(id => document.GetElement(id) is Element e && !(e is ElementType) && e.AssemblyInstanceId == ElementId.InvalidElementId);

	public static AssemblyInstance PlaceInstance(Document document, ElementId assemblyTypeId, XYZ location)
	{
		AssemblyInstance instance = new AssemblyInstance { TypeId = assemblyTypeId, Location = new LocationPoint(location), Category = document.GetCategory(BuiltInCategory.OST_Assemblies) };
		instance.Name = document.GetElement(assemblyTypeId)?.Name ?? string.Empty;
		return document.AddElement(instance);
	}
}
