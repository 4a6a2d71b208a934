// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the part type of an instance's MEP fitting.
using Autodesk.Revit.DB;
using RevitFamilyInstance = Autodesk.Revit.DB.FamilyInstance;

namespace Welvidor.RevitAPI.Element;

public static partial class FamilyInstanceExtension
{
	/// <summary>The part type of the instance's fitting; Undefined for an instance that is no fitting.</summary>
	public static PartType PartType(this RevitFamilyInstance instance)
	{
		return instance?.MEPModel is MechanicalFitting fitting ? fitting.PartType : Autodesk.Revit.DB.PartType.Undefined;
	}
}
