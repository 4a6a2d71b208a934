// Stand-in for Autodesk.Revit.DB.DefinitionFile of the Autodesk Revit API (the host program, which is not rebuilt): called members only (by the maker's helper library).
namespace Autodesk.Revit.DB;

/// <summary>A shared parameter file, held in memory by the host.</summary>
public partial class DefinitionFile
{
	public DefinitionGroups Groups { get; } = new DefinitionGroups();
}
