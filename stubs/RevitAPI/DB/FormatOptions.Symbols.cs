// Stand-in for Autodesk.Revit.DB.FormatOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class FormatOptions
{
	/// <summary>The stand-in's units carry no symbol of their own: only the empty (no symbol) choice is valid.</summary>
	public static IList<ForgeTypeId> GetValidSymbols(ForgeTypeId unitTypeId) => new List<ForgeTypeId> { new ForgeTypeId() };
}
