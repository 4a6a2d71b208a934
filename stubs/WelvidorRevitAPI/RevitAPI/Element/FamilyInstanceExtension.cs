// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the room or space an instance is in.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using RevitFamilyInstance = Autodesk.Revit.DB.FamilyInstance;

namespace Welvidor.RevitAPI.Element;

public static partial class FamilyInstanceExtension
{
	public static Space GetSpace(this RevitFamilyInstance instance) => instance?.Space;

	public static bool TryGetSpace(this RevitFamilyInstance instance, out Space space)
	{
		space = instance?.Space;
		return space != null;
	}

	public static bool TryGetRoom(this RevitFamilyInstance instance, out Room room)
	{
		room = instance?.Room;
		return room != null;
	}

	/// <summary>The MEP part type of the instance's family (its "Part Type" parameter); Undefined when unset.</summary>
	public static PartType PartType(this RevitFamilyInstance instance)
	{
		Autodesk.Revit.DB.Parameter p = instance.Symbol?.Family?.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE);
		return p == null ? Autodesk.Revit.DB.PartType.Undefined : (PartType)p.AsInteger();
	}
}
