// Stand-in for Autodesk.Revit.DB.IUpdater of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public interface IUpdater
{
	void Execute(UpdaterData data);

	UpdaterId GetUpdaterId();

	string GetUpdaterName();

	string GetAdditionalInformation();
}
