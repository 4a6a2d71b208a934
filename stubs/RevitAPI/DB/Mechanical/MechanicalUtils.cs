// Stand-in for Autodesk.Revit.DB.Mechanical.MechanicalUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB.Mechanical;

public static partial class MechanicalUtils
{
	/// <summary>Joins the air terminal's free air connector to the duct through a tap on the duct; false when either is missing.</summary>
	public static bool ConnectAirTerminalOnDuct(Document document, ElementId airTerminalId, ElementId ductId)
	{
		Connector connector = MEPSystem.ConnectorsOf(document.GetElement(airTerminalId)).FirstOrDefault(c => c.Domain == Domain.DomainHvac && !c.IsConnected);
		if (connector == null || !(document.GetElement(ductId) is Duct duct))
		{
			return false;
		}
		document.Create.NewTakeoffFitting(connector, duct);
		return true;
	}
}
