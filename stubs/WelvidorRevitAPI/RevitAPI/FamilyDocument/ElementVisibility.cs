// Replaces the maker's Revit helper library (Welvidor.RevitAPI.FamilyDocument): whether family geometry shows in a kind of view.
namespace Welvidor.RevitAPI.FamilyDocument;

public enum ElementVisibility
{
	HIDE = 0,
	VISIBLE = 1,
}
