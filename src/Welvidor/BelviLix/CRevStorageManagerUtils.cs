using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix
{
	public class CRevStorageManagerUtils
	{
		/// <summary>
		/// Read XML data from named data storage. If storage does not exist, return empty string.
		/// </summary>
		public static string readXmlData(Document doc, string dataStorageName)
		{
			DataStorage dataStorage = null;
			CRevElementSettings settings = null;

			// Storage is looked up by both schema and name. A storage element with the same name
			// but another schema is not found.
			Guid schemaId = CRevElementSettings.schemaId();
			dataStorage = Welvidor.RevitAPI.Element.ElementIter.DataStorageByName(doc, schemaId, dataStorageName);

			if (dataStorage == null)
			{
				return string.Empty;
			}

			settings = new CRevElementSettings(dataStorage);
			// The XML is kept under the Options setting.
			return settings.value(CRevSettingNames.Options);
		}

		/// <summary>
		/// Save XML data to named data storage. Storage is created if it does not exist.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool saveXmlData(Document doc, string dataStorageName, string xmlData)
		{
			DataStorage dataStorage = null;
			CRevElementSettings settings = null;

			Guid schemaId = CRevElementSettings.schemaId();
			dataStorage = Welvidor.RevitAPI.Element.ElementIter.DataStorageByName(doc, schemaId, dataStorageName);

			if (dataStorage == null)
			{
				// The storage element is created before the empty-data check. A call with empty
				// xmlData can therefore still add an empty storage element and return false.
				dataStorage = DataStorage.Create(doc);
				dataStorage.Name = dataStorageName;
			}

			if (dataStorage == null || string.IsNullOrEmpty(xmlData))
			{
				return false;
			}

			settings = new CRevElementSettings(dataStorage);
			settings.setValue(CRevSettingNames.Options, xmlData);
			// Nothing here commits. The change stays part of the caller's transaction.
			settings.saveWithoutCommit();
			return true;
		}
	}
}
