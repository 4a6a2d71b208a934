using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
	public partial class CRevGroupDeviceMngr
	{
		/// <summary>
		/// Fills the device's run-time data (ids, name, type name and space) from its element in
		/// the document; a device whose element is missing keeps only its stored id.
		/// </summary>
		public static void updateChangingDeviceData(Document doc, ViewDiscipline discipline, DomesticWaterDevice device)
		{
			Element element = device.FetchElement(doc);
			device.UpdateElementData(element);
			if (element == null || !element.IsValidObject)
				return;
			ElementType type = doc.GetElement(element.GetTypeId()) as ElementType;
			if (type != null)
				device.TypeName = type.Name;
			FamilyInstance instance = element as FamilyInstance;
			if (instance != null)
				device.Space = instance.Space;
		}
	}
}
