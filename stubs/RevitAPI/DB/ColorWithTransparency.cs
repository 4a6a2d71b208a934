// Stand-in for Autodesk.Revit.DB.ColorWithTransparency of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ColorWithTransparency
{
	public ColorWithTransparency(uint red, uint green, uint blue, uint transparency)
	{
		Red = red;
		Green = green;
		Blue = blue;
		Transparency = transparency;
	}

	public uint Red { get; set; }

	public uint Green { get; set; }

	public uint Blue { get; set; }

	public uint Transparency { get; set; }
}
