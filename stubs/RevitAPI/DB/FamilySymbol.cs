// Stand-in for Autodesk.Revit.DB.FamilySymbol of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FamilySymbol : InsertableObject
{
	/// <summary>Connectors that each new instance of this type gets a copy of.</summary>
	internal readonly List<Connector> connectorTemplates = new List<Connector>();

	internal PartType partType = PartType.Undefined;

	internal ElementId FamilyId { get; set; } = ElementId.InvalidElementId;

	public Family Family => Document?.GetElement(FamilyId) as Family;

	public override string FamilyName => Family?.Name ?? base.FamilyName;

	public bool IsActive { get; private set; }

	public void Activate() => IsActive = true;
}
