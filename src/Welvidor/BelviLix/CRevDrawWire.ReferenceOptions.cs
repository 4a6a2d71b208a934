using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
	public partial class CRevDrawWire
	{
		/// <summary>Takes the wire type and wiring type of a picked wire as the options for the next wires.</summary>
		bool getReferenceOptions(Element referenceWire, ref CRevWireRouteOptions options)
		{
			Wire wire = referenceWire as Wire;
			if (wire == null || options == null)
				return false;
			options.wireTypeId = wire.GetTypeId();
			options.wiringType = wire.WiringType == WiringType.Arc ? CRevWiringType.Arc : CRevWiringType.Chamfer;
			return true;
		}
	}
}
