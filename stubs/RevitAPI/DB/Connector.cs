// Stand-in for Autodesk.Revit.DB.Connector of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB;

/// <summary>An MEP connector of an element: place, direction, size, flow, and the connectors it is joined to.</summary>
public partial class Connector
{
	internal readonly List<Connector> refs = new List<Connector>();

	internal Connector(Element owner, int id)
	{
		Owner = owner;
		Id = id;
	}

	public int Id { get; }

	public Element Owner { get; internal set; }

	public ConnectorManager ConnectorManager => Owner is MEPCurve curve ? curve.ConnectorManager : (Owner as FamilyInstance)?.MEPModel?.ConnectorManager;

	/// <summary>
	/// Settable here; in Revit the connector's coordinate system is read-only.
	/// </summary>
	public Transform CoordinateSystem { get; set; } = Transform.Identity;

	public XYZ Origin
	{
		get => CoordinateSystem.Origin;
		set => CoordinateSystem.Origin = value;
	}

	public Domain Domain { get; internal set; } = Domain.DomainHvac;

	public ConnectorType ConnectorType { get; internal set; } = ConnectorType.End;

	public ConnectorProfileType Shape { get; internal set; } = ConnectorProfileType.Round;

	public double Radius { get; set; }

	public double Width { get; set; }

	public double Height { get; set; }

	/// <summary>
	/// Only a stored value, 0 until set, whereas Revit computes the flow from the connected system.
	/// </summary>
	public double Flow { get; internal set; }

	public double AssignedFlow { get; set; }

	public double AssignedPressureDrop { get; set; }

	public double Angle { get; set; }

	public string Description { get; set; } = string.Empty;

	public FlowDirectionType Direction { get; internal set; } = FlowDirectionType.Bidirectional;

	public FlowDirectionType AssignedFlowDirection { get; set; } = FlowDirectionType.Bidirectional;

	public DuctFlowConfigurationType AssignedDuctFlowConfiguration { get; set; }

	public PipeFlowConfigurationType AssignedPipeFlowConfiguration { get; set; }

	public DuctSystemType DuctSystemType { get; internal set; }

	public PipeSystemType PipeSystemType { get; internal set; }

	public ElectricalSystemType ElectricalSystemType { get; internal set; }

	public MEPSystem MEPSystem { get; internal set; }

	public bool IsValidObject => Owner != null && Owner.IsValidObject;

	public bool IsConnected => refs.Count > 0;

	public ConnectorSet AllRefs => new ConnectorSet(refs);

	internal bool IsPrimary { get; set; }

	public bool IsConnectedTo(Connector other) => refs.Contains(other);

	public void ConnectTo(Connector other)
	{
		if (!refs.Contains(other))
		{
			refs.Add(other);
			other.refs.Add(this);
			Owner?.Document?.ChangeLog.Add($"connected {Owner} #{Id} to {other.Owner} #{other.Id}");
		}
	}

	public void DisconnectFrom(Connector other)
	{
		if (refs.Remove(other))
		{
			other.refs.Remove(this);
			Owner?.Document?.ChangeLog.Add($"disconnected {Owner} #{Id} from {other.Owner} #{other.Id}");
		}
	}

	public MEPConnectorInfo GetMEPConnectorInfo() => new MEPConnectorInfo(this);
}
