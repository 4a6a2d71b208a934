// Stand-in for Autodesk.Revit.DB.MechanicalFitting of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class MechanicalFitting : MEPModel
{
	internal MechanicalFitting(Element owner, PartType partType)
		: base(owner)
	{
		PartType = partType;
	}

	public PartType PartType { get; }
}
