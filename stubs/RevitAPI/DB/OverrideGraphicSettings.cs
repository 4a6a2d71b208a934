// Stand-in for Autodesk.Revit.DB.OverrideGraphicSettings of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class OverrideGraphicSettings
{
	public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;

	public OverrideGraphicSettings SetProjectionLineColor(Color color)
	{
		ProjectionLineColor = color;
		return this;
	}
}
