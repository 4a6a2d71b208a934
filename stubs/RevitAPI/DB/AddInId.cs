// Stand-in for Autodesk.Revit.DB.AddInId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public partial class AddInId
{
	public AddInId(Guid value)
	{
		Value = value;
	}

	public Guid Value { get; }

	public Guid GetGUID() => Value;
}
