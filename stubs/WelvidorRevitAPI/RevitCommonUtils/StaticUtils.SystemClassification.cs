// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): system type id to Revit system classification.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public static partial class StaticUtils
{
	/// <summary>
	/// The Revit classification a system type id of the engine stands for. The engine's numbering of
	/// its system type ids is not known here (the callers show no pairing), so every id maps to the
	/// undefined classification; callers then accept only the ids they allow for every classification.
	/// </summary>
	public static MEPSystemClassification systemClassificationForsystemTypeId(int systemTypeId) => MEPSystemClassification.UndefinedSystemClassification;
}
