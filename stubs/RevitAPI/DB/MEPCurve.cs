// Stand-in for Autodesk.Revit.DB.MEPCurve of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>A duct, pipe, cable tray, conduit or wire run: a curve location with a connector at each end.</summary>
public partial class MEPCurve : HostObject
{
	protected internal MEPCurve()
	{
		ConnectorManager = new ConnectorManager(this);
	}

	public ConnectorManager ConnectorManager { get; }

	public MEPSystem MEPSystem => ConnectorManager.connectors.Select(c => c.MEPSystem).FirstOrDefault(s => s != null);

	public Level ReferenceLevel
	{
		get => Document?.GetElement(LevelId) as Level;
		set => LevelId = value?.Id ?? ElementId.InvalidElementId;
	}

	public double Diameter => get_Parameter(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM)?.AsDouble() ?? 0;

	public double Width => get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM)?.AsDouble() ?? 0;

	public double Height => get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)?.AsDouble() ?? 0;

	/// <summary>Makes a straight run between two points in a document, with end connectors pointing outwards.</summary>
	internal static T Create<T>(Document document, ElementId typeId, ElementId levelId, XYZ start, XYZ end, BuiltInCategory category, Domain domain) where T : MEPCurve, new()
	{
		T curve = new T { TypeId = typeId, LevelId = levelId, Category = document.GetCategory(category), Location = new LocationCurve(Line.CreateBound(start, end)) };
		curve.Name = (document.GetElement(typeId) as ElementType)?.Name ?? string.Empty;
		AddEnds(curve, start, end, domain);
		return document.AddElement(curve);
	}

	/// <summary>The two end connectors of a straight run, pointing outwards.</summary>
	internal static void AddEnds(MEPCurve curve, XYZ start, XYZ end, Domain domain)
	{
		XYZ direction = (end - start).Normalize();
		AddEnd(curve, 0, start, -direction, domain);
		AddEnd(curve, 1, end, direction, domain);
	}

	private static void AddEnd(MEPCurve curve, int id, XYZ origin, XYZ direction, Domain domain)
	{
		Connector connector = curve.ConnectorManager.Add(id);
		connector.Domain = domain;
		Transform cs = Transform.Identity;
		cs.Origin = origin;
		cs.BasisZ = direction;
		connector.CoordinateSystem = cs;
	}
}
