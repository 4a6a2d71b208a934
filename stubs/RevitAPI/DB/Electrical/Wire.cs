// Stand-in for Autodesk.Revit.DB.Electrical.Wire of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Electrical;

/// <summary>A wire drawn in a view through a list of vertices.</summary>
public partial class Wire : MEPCurve
{
	internal readonly List<XYZ> vertices = new List<XYZ>();

	public WiringType WiringType { get; set; }

	public int NumberOfVertices => vertices.Count;

	public XYZ GetVertex(int index) => vertices[index];

	public void SetVertex(int index, XYZ vertex) => vertices[index] = vertex;

	public void AppendVertex(XYZ vertex) => vertices.Add(vertex);

	public void InsertVertex(int index, XYZ vertex) => vertices.Insert(index, vertex);

	public void RemoveVertex(int index) => vertices.RemoveAt(index);

	public bool IsVertexPointValid(XYZ vertex) => !vertices.Any(v => v.IsAlmostEqualTo(vertex));

	public IList<ElementId> GetMEPSystems() => ConnectorManager.connectors.Select(c => c.MEPSystem).Where(s => s != null).Select(s => s.Id).Distinct().ToList();

	/// <summary>
	/// A single point is accepted here and gives a wire whose start equals its end. Revit's
	/// Wire.Create throws ArgumentException for fewer than two points.
	/// </summary>
	public static Wire Create(Document document, ElementId wireTypeId, ElementId viewId, WiringType wiringType, IList<XYZ> vertexPoints, Connector startConnectorTo, Connector endConnectorTo)
	{
		Wire wire = Create<Wire>(document, wireTypeId, ElementId.InvalidElementId, vertexPoints.First(), vertexPoints.Last(), BuiltInCategory.OST_Wire, Domain.DomainElectrical);
		wire.OwnerViewId = viewId;
		wire.WiringType = wiringType;
		wire.vertices.AddRange(vertexPoints);
		startConnectorTo?.ConnectTo(wire.ConnectorManager.Lookup(0));
		endConnectorTo?.ConnectTo(wire.ConnectorManager.Lookup(1));
		return wire;
	}
}
