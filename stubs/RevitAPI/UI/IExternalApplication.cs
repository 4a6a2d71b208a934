// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public interface IExternalApplication
{
	Result OnStartup(UIControlledApplication application);

	Result OnShutdown(UIControlledApplication application);
}
