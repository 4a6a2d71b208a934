// Stand-in for Autodesk.Revit.DB.InsulationLiningBase of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>Insulation or lining on a duct, pipe or fitting (its host).</summary>
public partial class InsulationLiningBase : Element
{
	public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;

	public double Thickness { get; set; }

	public static ICollection<ElementId> GetInsulationIds(Document document, ElementId hostElementId) => Of<Autodesk.Revit.DB.Mechanical.DuctInsulation, Autodesk.Revit.DB.Plumbing.PipeInsulation>(document, hostElementId);

	public static ICollection<ElementId> GetLiningIds(Document document, ElementId hostElementId) => Of<Autodesk.Revit.DB.Mechanical.DuctLining, Autodesk.Revit.DB.Mechanical.DuctLining>(document, hostElementId);

	private static ICollection<ElementId> Of<T1, T2>(Document document, ElementId hostElementId) =>
		document.elements.Values.OfType<InsulationLiningBase>().Where(i => (i is T1 || i is T2) && i.HostElementId == hostElementId).Select(i => i.Id).ToList();

	internal static T Create<T>(Document document, ElementId hostElementId, ElementId typeId, double thickness, BuiltInCategory category) where T : InsulationLiningBase, new()
	{
		T item = new T { HostElementId = hostElementId, TypeId = typeId, Thickness = thickness, Category = document.GetCategory(category) };
		item.Name = document.GetElement(typeId)?.Name ?? string.Empty;
		return document.AddElement(item);
	}
}
