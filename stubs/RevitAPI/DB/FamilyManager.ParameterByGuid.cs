// Stand-in for Autodesk.Revit.DB.FamilyManager of the Autodesk Revit API (the host program, which is not rebuilt): a family parameter by shared-parameter GUID.
using System;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class FamilyManager
{
	public FamilyParameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.Definition is ExternalDefinition d && d.GUID == guid && guid != Guid.Empty);
}
