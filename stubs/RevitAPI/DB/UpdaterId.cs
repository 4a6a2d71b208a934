// Stand-in for Autodesk.Revit.DB.UpdaterId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;

namespace Autodesk.Revit.DB;

public partial class UpdaterId
{
	public UpdaterId(AddInId addInId, Guid updaterGuid)
	{
		AddInId = addInId;
		UpdaterGuid = updaterGuid;
	}

	public AddInId AddInId { get; }

	public Guid UpdaterGuid { get; }

	public Guid GetGUID() => UpdaterGuid;

	public override bool Equals(object obj) => obj is UpdaterId other && other.UpdaterGuid == UpdaterGuid;

	public override int GetHashCode() => UpdaterGuid.GetHashCode();
}
