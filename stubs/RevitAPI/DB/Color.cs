// Stand-in for Autodesk.Revit.DB.Color of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Color
{
	public static readonly Color InvalidColorValue = new Color(0, 0, 0) { IsValid = false };

	public Color(byte red, byte green, byte blue)
	{
		Red = red;
		Green = green;
		Blue = blue;
	}

	public byte Red { get; set; }

	public byte Green { get; set; }

	public byte Blue { get; set; }

	public bool IsValid { get; private set; } = true;

	public override bool Equals(object obj) => obj is Color other && other.Red == Red && other.Green == Green && other.Blue == Blue && other.IsValid == IsValid;

	public override int GetHashCode() => (Red << 16) | (Green << 8) | Blue;
}
