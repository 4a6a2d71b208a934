using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// The session's vertical-offset tool, built by PluginInit next to the segment-connect tool on
	/// the same application.
	/// </summary>
	public class OffsetInterfaceUtils
	{
		private UIApplication m_uiApplication;
		private UIDocument m_uiDocument;
		private Document m_document;

		public OffsetInterfaceUtils(UIApplication uiApp)
		{
			m_uiApplication = uiApp;
			m_uiDocument = uiApp.ActiveUIDocument;
			m_document = m_uiDocument.Document;
		}
	}
}
