// Stand-in for Autodesk.Revit.DB.ExternalDefinitionCreationOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only (by the maker's helper library).
using System;

namespace Autodesk.Revit.DB;

public partial class ExternalDefinitionCreationOptions
{
	public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType)
	{
		Name = name;
		Type = dataType;
	}

	public string Name { get; set; }

	public ForgeTypeId Type { get; set; }

	public Guid GUID { get; set; }
}
