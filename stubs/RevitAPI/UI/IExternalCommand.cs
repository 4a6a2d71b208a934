// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public interface IExternalCommand
{
	Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
}
