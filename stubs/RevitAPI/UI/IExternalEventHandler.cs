// Stand-in for Autodesk.Revit.UI.IExternalEventHandler of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public interface IExternalEventHandler
{
	void Execute(UIApplication app);

	string GetName();
}
