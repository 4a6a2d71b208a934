// Stand-in for Autodesk.Revit.DB.ModelPathUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public static partial class ModelPathUtils
{
	public static string CloudRegionUS => "US";

	public static string CloudRegionEMEA => "EMEA";

	public static ModelPath ConvertUserVisiblePathToModelPath(string path) => new ModelPath(path);

	public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path?.Path ?? string.Empty;
}
