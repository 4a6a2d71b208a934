// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI.Events;

public partial class ApplicationClosingEventArgs : System.EventArgs
{
}
