// Stand-in for Autodesk.Revit.Attributes.TransactionAttribute of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.Attributes;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public partial class TransactionAttribute : Attribute
{
	public TransactionAttribute(TransactionMode mode)
	{
		Mode = mode;
	}

	public TransactionMode Mode { get; }
}
