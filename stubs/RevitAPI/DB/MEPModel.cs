// Stand-in for Autodesk.Revit.DB.MEPModel of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB;

/// <summary>The MEP side of a family instance: its connectors and the electrical systems they serve.</summary>
public partial class MEPModel
{
	internal MEPModel(Element owner)
	{
		ConnectorManager = new ConnectorManager(owner);
	}

	public ConnectorManager ConnectorManager { get; }

	/// <summary>The MEP side of an instance of a type of that part type: a fitting's when it has one.</summary>
	internal static MEPModel For(FamilyInstance instance, PartType partType) => partType == PartType.Undefined ? new MEPModel(instance) : new MechanicalFitting(instance, partType);

	public ISet<ElectricalSystem> GetElectricalSystems() => new HashSet<ElectricalSystem>(ConnectorManager.connectors.Select(c => c.MEPSystem).OfType<ElectricalSystem>());

	public ISet<ElectricalSystem> GetAssignedElectricalSystems() => GetElectricalSystems();

	public ElectricalSystemSet ElectricalSystems => new ElectricalSystemSet(GetElectricalSystems());
}
