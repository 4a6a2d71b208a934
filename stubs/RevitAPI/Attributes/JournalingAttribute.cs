// Stand-in for Autodesk.Revit.Attributes.JournalingAttribute of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.Attributes;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public partial class JournalingAttribute : Attribute
{
	public JournalingAttribute(JournalingMode mode)
	{
		Mode = mode;
	}

	public JournalingMode Mode { get; }
}
