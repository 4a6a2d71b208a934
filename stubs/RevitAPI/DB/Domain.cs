// Stand-in for Autodesk.Revit.DB.Domain of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum Domain
{
	DomainUndefined = 0,
	DomainHvac = 1,
	DomainElectrical = 2,
	DomainPiping = 3,
	DomainCableTrayConduit = 4
}
