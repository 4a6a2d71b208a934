// Stand-in for Autodesk.Revit.UI.ExternalCommandData of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public partial class ExternalCommandData
{
	public UIApplication Application { get; set; }

	public View View => Application?.ActiveUIDocument?.ActiveView;

	public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();
}
