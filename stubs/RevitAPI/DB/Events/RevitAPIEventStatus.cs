// Stand-in for Autodesk.Revit.DB.Events.RevitAPIEventStatus of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public enum RevitAPIEventStatus
{
	Failed = -1,
	Succeeded = 0,
	Cancelled = 1
}
