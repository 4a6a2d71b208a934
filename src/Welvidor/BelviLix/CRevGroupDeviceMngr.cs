/*
 * Builds a new domestic water device for a discipline, tied to a Revit element by its unique id,
 * then fills its changing data from the document.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
	public partial class CRevGroupDeviceMngr
	{
		public static DomesticWaterDevice newDevice(Autodesk.Revit.DB.Document doc, ViewDiscipline discipline, string uniqueId)
		{
			// A null or empty id is rejected before any device object is made.
			if (string.IsNullOrEmpty(uniqueId))
			{
				throw new ArgumentException("An unique id must be provided", "uniqueId");
			}
			DomesticWaterDevice result = null;
			result = GroupObjectFactory.NewDevice(discipline);
			result.ElementUniqueId = uniqueId;
			updateChangingDeviceData(doc, discipline, result);
			return result;
		}
	}
}
