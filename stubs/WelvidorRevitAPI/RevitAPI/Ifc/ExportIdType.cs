// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Ifc): the kinds of export id.
namespace Welvidor.RevitAPI.Ifc;

public enum ExportIdType
{
	OmniClassNumberEcuation = 0
}
