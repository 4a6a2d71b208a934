// Stand-in for Autodesk.Revit.DB.ModelPathUtils of the Autodesk Revit API (the host program, which is not rebuilt): the cloud path member.
using System;

namespace Autodesk.Revit.DB;

public static partial class ModelPathUtils
{
	/// <summary>The path of a cloud model, named by its region and guids.</summary>
	public static ModelPath ConvertCloudGUIDsToCloudPath(string region, Guid projectGuid, Guid modelGuid)
		=> new ModelPath("cloud://" + region + "/" + projectGuid + "/" + modelGuid);
}
