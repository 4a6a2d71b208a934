// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Document): state of a calculation network being built.
namespace Welvidor.RevitAPI.Document;

using Document = Autodesk.Revit.DB.Document;

public enum NetworkStatesNew
{
	NetworkOk = 0,
	InconsistentSystems = 1,
}
