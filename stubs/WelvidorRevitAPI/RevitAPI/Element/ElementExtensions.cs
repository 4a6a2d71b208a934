// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): small helpers on elements.
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using RevitElement = Autodesk.Revit.DB.Element;

namespace Welvidor.RevitAPI.Element;
using View = Autodesk.Revit.DB.View;
using Parameter = Autodesk.Revit.DB.Parameter;

public static partial class ElementExtensions
{
	/// <summary>The element's category id value, or -1 when it has no category.</summary>
	public static long CategoryOf64(this RevitElement element) => element?.Category?.Id.GetValue() ?? -1;

	public static int CategoryOf32(this RevitElement element) => element.CategoryOf64().ConvertTo32();

	/// <summary>True for an instance, false for an element type.</summary>
	public static bool IsInstance(this RevitElement element) => element != null && !(element is ElementType);

	/// <summary>A test that holds for elements with the same unique id as this one.</summary>
	public static Predicate<RevitElement> UniqueIdPredicate(this RevitElement element)
	{
		string uniqueId = element.UniqueId;
		return e => e != null && e.UniqueId == uniqueId;
	}

	/// <summary>The curve of a curve-driven element, or null.</summary>
	public static Curve LocationCurve(this RevitElement element) => (element?.Location as LocationCurve)?.Curve;

	/// <summary>The first electrical system the element belongs to, or null.</summary>
	public static ElectricalSystem GetElectricalSystem(this RevitElement element)
	{
		if (element is ElectricalSystem system)
			return system;
		if (element is FamilyInstance fi && fi.MEPModel != null)
			return fi.MEPModel.GetElectricalSystems()?.FirstOrDefault();
		return null;
	}

	/// <summary>Colours the element's lines in the view and gives back the colour it had there before.</summary>
	public static Color SetColor(this RevitElement element, Color color, View view, bool ownTransaction)
	{
		OverrideGraphicSettings old = view.GetElementOverrides(element.Id);
		Color previous = old.ProjectionLineColor;
		Transaction t = ownTransaction ? new Transaction(element.Document, "Set color") : null;
		t?.Start();
		view.SetElementOverrides(element.Id, new OverrideGraphicSettings().SetProjectionLineColor(color));
		t?.Commit();
		return previous;
	}

	/// <summary>Sets the line colour of a type (a dimension type's "Color", stored as red + green*256 + blue*65536).</summary>
	public static void SetColor(this ElementType type, Color color)
	{
		Parameter p = type.LookupParameter("Color");
		p?.Set(color.Red + (color.Green << 8) + (color.Blue << 16));
	}

	/// <summary>Sets the line colour of a type from a 0xRRGGBB value.</summary>
	public static void SetColor(this ElementType type, int rgb) => type.SetColor(new Color((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb));

	/// <summary>The element's connectors: a family instance's MEP model's, an MEP curve's or a fabrication part's; null for other elements.</summary>
	public static ConnectorManager ConnectorManager(this RevitElement element)
	{
		switch (element)
		{
			case FamilyInstance fi: return fi.MEPModel?.ConnectorManager;
			case MEPCurve curve: return curve.ConnectorManager;
			case FabricationPart part: return part.ConnectorManager;
			default: return null;
		}
	}
}
