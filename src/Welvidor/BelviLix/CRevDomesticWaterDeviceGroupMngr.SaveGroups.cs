using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	public partial class CRevDomesticWaterDeviceGroupMngr
	{
		/// <summary>
		/// Writes the groups as XML into the document's data storage under this manager's key
		/// (creating the storage when missing; needs an open transaction); false when there is
		/// nothing to write.
		/// </summary>
		public bool saveGroups(DomesticWaterDeviceGroups groups)
		{
			if (m_document == null || groups == null)
				return false;
			string xml = null;
			groups.SaveToString(out xml);
			if (string.IsNullOrEmpty(xml))
				return false;
			DataStorage storage = ElementIter.DataStorageByName(m_document, CRevElementSettings.schemaId(), getDataStorage());
			if (storage == null)
				storage = Common.Data.DataStorageNames.Create(m_document, getDataStorage());
			CRevElementSettings settings = new CRevElementSettings(storage);
			settings.setValue(getStorageKey(), xml);
			settings.saveWithoutCommit();
			return true;
		}
	}
}
