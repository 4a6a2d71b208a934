/*
 * Declares the circuit-number class as partial, with an empty public parameterless constructor
 * that sets no state.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI;

using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
	public partial class CRevCircuitNumber
	{
		public CRevCircuitNumber()
		{
		}
	}
}
