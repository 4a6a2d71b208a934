/*
 * Picks the data-storage key under which domestic water device groups are kept for a document. The
 * key depends on the standard passed at construction or, when that is 0, on the document's own
 * domestic water standard. Standard 13 selects the DIN group key; any other value selects the
 * general one.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public partial class CRevDomesticWaterDeviceGroupMngr
	{
		private const string currentXMLFormat = "222";

		private Document m_document;

		private int m_standard;

		private static List<Tuple<int, string, List<Tuple<int, string>>>> sm_groupTypeList;

		private static readonly Dictionary<int, int> sm_groupDict = new Dictionary<int, int>();

		public Document document => m_document;

		public CRevDomesticWaterDeviceGroupMngr(Document doc, int standard)
			: this(doc)
		{
			m_standard = standard;
		}

		public CRevDomesticWaterDeviceGroupMngr(Document doc)
		{
			m_document = doc;
			// 0 means no standard was given, so getStorageKey reads the document's standard on
			// every call instead of caching it.
			m_standard = 0;
		}

		protected virtual string getStorageKey()
		{
			string result;
			result = null;
			int num = m_standard;
			if (num == 0)
			{
				num = CRevDocument.get(m_document).domesticWaterStandard;
			}
			result = null;
			if (num == 13)
			{
				result = DataStorageNames.DINDomWaterDeviceGroups;
			}
			else
			{
				result = DataStorageNames.DomWaterDeviceGroups;
			}
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Unlike getStorageKey, this returns the general name whatever the standard is.
		/// </summary>
		protected virtual string getDataStorage()
		{
			string result;
			result = DataStorageNames.DomWaterDeviceGroups;
			GC.KeepAlive(this);
			return result;
		}
	}
}
