// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.ApplicationServices;

public partial class Application : ControlledApplication
{
}
