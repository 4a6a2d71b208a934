// Stand-in for Autodesk.Revit.DB.FamilySizeTableColumn of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FamilySizeTableColumn
{
	internal FamilySizeTableColumn(string name)
	{
		Name = name;
	}

	public string Name { get; }
}
