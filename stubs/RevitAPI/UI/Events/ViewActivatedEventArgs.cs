// Stand-in for Autodesk.Revit.UI.Events.ViewActivatedEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.UI.Events;

public partial class ViewActivatedEventArgs : System.EventArgs
{
	internal ViewActivatedEventArgs(Document document, View previousActiveView, View currentActiveView)
	{
		Document = document;
		PreviousActiveView = previousActiveView;
		CurrentActiveView = currentActiveView;
	}

	public Document Document { get; }

	public View PreviousActiveView { get; }

	public View CurrentActiveView { get; }

	public RevitAPIEventStatus Status => RevitAPIEventStatus.Succeeded;
}
