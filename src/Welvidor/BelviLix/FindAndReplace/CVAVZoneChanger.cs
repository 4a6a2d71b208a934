/*
 * Find-and-replace changer for VAV zones. The base constructor calls the virtual groupMngr, which
 * runs this override, so a VAV manager is created instead of a domestic water one. The standard
 * passed to the base is 0.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.FindAndReplace
{
	internal class CVAVZoneChanger : CWaterDeviceGroupChanger
	{
		public CVAVZoneChanger(Document doc)
			: base(doc, 0)
		{
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected static bool supportsVavZones(int partClass)
		{
			switch (partClass)
			{
				case 202:
				case 201:
				case 401:
					return true;
				default:
					return false;
			}
		}

		protected override CRevDomesticWaterDeviceGroupMngr groupMngr(Document doc, int standard)
		{
			if (m_groupMgr == null)
			{
				m_groupMgr = new CRevVAVDeviceGroupMngr(doc);
			}
			return m_groupMgr;
		}
	}
}
