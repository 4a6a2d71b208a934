// Stand-in for Autodesk.Revit.DB.Level of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Level : DatumPlane
{
	public double Elevation { get; set; }

	public double ProjectElevation => Elevation;

	public static Level Create(Document document, double elevation)
	{
		Level level = new Level { Elevation = elevation, Category = document.GetCategory(BuiltInCategory.OST_Levels) };
		return document.AddElement(level);
	}
}
