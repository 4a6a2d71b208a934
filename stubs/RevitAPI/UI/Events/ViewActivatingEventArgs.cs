// Stand-in for Autodesk.Revit.UI.Events.ViewActivatingEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.UI.Events;

public partial class ViewActivatingEventArgs : System.EventArgs
{
	internal ViewActivatingEventArgs(Document document, View currentActiveView, View newActiveView)
	{
		Document = document;
		CurrentActiveView = currentActiveView;
		NewActiveView = newActiveView;
	}

	public Document Document { get; }

	public View CurrentActiveView { get; }

	public View NewActiveView { get; }

	public RevitAPIEventStatus Status => RevitAPIEventStatus.Succeeded;
}
