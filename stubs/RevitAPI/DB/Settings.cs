// Stand-in for Autodesk.Revit.DB.Settings of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Settings
{
	internal Settings(Document document)
	{
		Categories = new Categories(document);
	}

	public Categories Categories { get; }
}
