using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.FindAndReplace
{
	internal partial class CWaterDeviceGroupChanger : IGlobalChanger
	{
		protected CRevDomesticWaterDeviceGroupMngr m_groupMgr;

		protected DomesticWaterDeviceGroups m_groups;

		protected bool m_haveChanges;

		/// <summary>
		/// Creates the group manager of the given standard (a derived changer's groupMngr decides
		/// which manager).
		/// </summary>
		public CWaterDeviceGroupChanger(Document doc, int standard)
		{
			groupMngr(doc, standard);
		}

		/// <summary>
		/// Writes the changed groups back into the document; nothing when there are no changes.
		/// </summary>
		public void save()
		{
			if (m_haveChanges == false || m_groups == null || m_groupMgr == null)
				return;
			if (m_groupMgr.saveGroups(m_groups))
				m_haveChanges = false;
		}

		/// <summary>
		/// Created once and cached; later calls return the first manager even when doc or standard
		/// differ.
		/// </summary>
		protected virtual CRevDomesticWaterDeviceGroupMngr groupMngr(Document doc, int standard)
		{
			if (m_groupMgr == null)
			{
				m_groupMgr = new CRevDomesticWaterDeviceGroupMngr(doc, standard);
			}
			return m_groupMgr;
		}
	}
}
