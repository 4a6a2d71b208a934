/*
 * Turns a LinkedElement into text and stores it on one source element, under a key the caller
 * chooses. The text is kept in the element-settings extensible storage, and it is also written to
 * the trace log so the stored data can be checked.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Interop.Utils;
using System.Reflection;

namespace Welvidor.BelviLix.Common.Element
{
	public class ElementLinkManager
	{
		private Autodesk.Revit.DB.Element sourceElement;
		private string extensibleStorageName;

		public ElementLinkManager(Autodesk.Revit.DB.Element elem, string extStorageName)
		{
			sourceElement = elem;
			extensibleStorageName = extStorageName;
		}

		public void SaveLinkData(LinkedElement linkedElemData)
		{
			using MTraceFunc mTraceFunc = new MTraceFunc(MethodBase.GetCurrentMethod());
			ElementSettings elementSettings = new ElementSettings(sourceElement, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
			string output = string.Empty;
			linkedElemData.SaveToString(out output);

			MTrace.WriteLine(MTrace.Note, "Element link creation data:");
			MTrace.WriteLine(MTrace.Note, output);

			// SetValue only changes the settings in memory. SaveSettings must run after it, or the
			// link text is never written to the element.
			elementSettings.SetValue(extensibleStorageName, output);
			elementSettings.SaveSettings();
		}
	}
}
