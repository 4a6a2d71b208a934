/*
 * Reuses the domestic water device group manager for VAV zones. Both storage methods are
 * overridden to return the VAV zone name, so the standard plays no part here. A schedule's default
 * flag is read straight from the schedule.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using System;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
	public class CRevVAVDeviceGroupMngr : CRevDomesticWaterDeviceGroupMngr
	{
		public CRevVAVDeviceGroupMngr(Document doc)
			: base(doc)
		{
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isDefaultSchedule(VAVSchedule sched)
		{
			bool result;
			bool isDefaultSchedule;
			isDefaultSchedule = sched.IsDefaultSchedule;
			GC.KeepAlive(this);
			result = isDefaultSchedule;
			return result;
		}

		/// <summary>
		/// Ignores m_standard, so the base class's lookup of the document's domestic water standard
		/// never happens.
		/// </summary>
		protected override string getStorageKey()
		{
			string result;
			result = DataStorageNames.VAVZones;
			GC.KeepAlive(this);
			return result;
		}

		protected override string getDataStorage()
		{
			string result;
			result = DataStorageNames.VAVZones;
			GC.KeepAlive(this);
			return result;
		}
	}
}
