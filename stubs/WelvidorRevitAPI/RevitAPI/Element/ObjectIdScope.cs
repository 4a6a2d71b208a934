// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): how far an ObjectId is unique.
namespace Welvidor.RevitAPI.Element;

public enum ObjectIdScope
{
	/// <summary>Unique in the open document only (its element id and this session's document).</summary>
	DbId = 0,
	Revit = 1,
	Document = 2,
	TERM_DOC_SPECIFIC = 3,
	/// <summary>Unique across projects (the project's id and the element's unique id).</summary>
	Project = 4,
	Global = 5,
}
