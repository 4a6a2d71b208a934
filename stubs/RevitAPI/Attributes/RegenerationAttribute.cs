// Stand-in for Autodesk.Revit.Attributes.RegenerationAttribute of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.Attributes;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public partial class RegenerationAttribute : Attribute
{
	public RegenerationAttribute(RegenerationOption mode)
	{
		Mode = mode;
	}

	public RegenerationOption Mode { get; }
}
