// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.ApplicationServices;

public partial class ControlledApplication
{
	public string VersionNumber { get; set; } = "2024";

	public string VersionName => "Autodesk Revit " + VersionNumber;

	public LanguageType Language { get; set; } = LanguageType.English_USA;
}
