// Stand-in for Autodesk.Revit.DB.ExternalDefinition of the Autodesk Revit API (the host program, which is not rebuilt): called members only (by the maker's helper library).
using System;

namespace Autodesk.Revit.DB;

public partial class ExternalDefinition
{
	public Guid GUID { get; internal set; }
}
