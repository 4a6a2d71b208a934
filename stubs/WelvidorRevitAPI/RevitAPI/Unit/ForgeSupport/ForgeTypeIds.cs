// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Unit.ForgeSupport): ids that stand for no spec, unit or group.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Unit.ForgeSupport;

public static partial class ForgeTypeIds
{
	public static ForgeTypeId INVALID_VALUE => new ForgeTypeId();
}
