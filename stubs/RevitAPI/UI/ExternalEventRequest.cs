// Stand-in for Autodesk.Revit.UI.ExternalEventRequest of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum ExternalEventRequest
{
	Accepted = 0,
	Pending = 1,
	Denied = 2,
	TimedOut = 3
}
