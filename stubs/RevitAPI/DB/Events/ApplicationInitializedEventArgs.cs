// Stand-in for Autodesk.Revit.DB.Events.ApplicationInitializedEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public partial class ApplicationInitializedEventArgs : System.EventArgs
{
}
