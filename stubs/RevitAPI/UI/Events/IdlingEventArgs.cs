// Stand-in for Autodesk.Revit.UI.Events.IdlingEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI.Events;

public partial class IdlingEventArgs : System.EventArgs
{
	public void SetRaiseWithoutDelay()
	{
	}
}
