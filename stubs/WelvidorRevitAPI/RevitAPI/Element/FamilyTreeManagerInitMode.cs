// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): how a family tree is built.
namespace Welvidor.RevitAPI.Element;

public enum FamilyTreeManagerInitMode
{
	NORMAL = 0,
}
