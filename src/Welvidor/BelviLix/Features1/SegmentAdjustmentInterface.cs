using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Modify;

namespace Welvidor.BelviLix.Features1
{
	/// <summary>
	/// Starts the segment adjustment tool: the session's modify tools are made ready on this
	/// application and the segments to adjust are picked through the offset filter.
	/// </summary>
	public class SegmentAdjustmentInterface
	{
		public SegmentAdjustmentInterface(UIApplication uiApp)
		{
			_uiApp = uiApp;
			_uiDoc = uiApp.ActiveUIDocument;
		}

		/// <summary>
		/// False when nothing was picked.
		/// </summary>
		public bool runCommand()
		{
			PluginInit.Init(_uiApp);
			Document doc = _uiDoc.Document;
			SelectionFilter filter = new SelectionFilter(doc, new OffsetFilterValidation(), false);
			IList<Reference> picked = _uiDoc.Selection.PickObjects(ObjectType.Element, filter);
			return picked.Count > 0;
		}

		private UIApplication _uiApp;
		private UIDocument _uiDoc;
	}
}
