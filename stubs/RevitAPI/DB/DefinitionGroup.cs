// Stand-in for Autodesk.Revit.DB.DefinitionGroup of the Autodesk Revit API (the host program, which is not rebuilt): called members only (by the maker's helper library).
namespace Autodesk.Revit.DB;

public partial class DefinitionGroup
{
	internal DefinitionGroup(string name)
	{
		Name = name;
	}

	public string Name { get; }

	public Definitions Definitions { get; } = new Definitions();
}
