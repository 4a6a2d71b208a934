// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Electrical): the circuits of an electrical family instance.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.RevitAPI.Electrical;

public static partial class ElectricalUtils
{
	/// <summary>Every electrical system the model's element belongs to; none for no model.</summary>
	public static IEnumerable<ElectricalSystem> GetAllElectricalSystems(MEPModel model)
	{
		return model?.GetElectricalSystems()?.ToList() ?? new List<ElectricalSystem>();
	}
}
