// Stand-in for Autodesk.Revit.DB.DefinitionGroups of the Autodesk Revit API (the host program, which is not rebuilt): called members only (by the maker's helper library).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class DefinitionGroups
{
	private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();

	public DefinitionGroup get_Item(string name) => groups.FirstOrDefault(g => g.Name == name);

	public DefinitionGroup Create(string name)
	{
		DefinitionGroup group = new DefinitionGroup(name);
		groups.Add(group);
		return group;
	}
}
