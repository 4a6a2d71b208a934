// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Geometry): a screen rectangle in device-independent units.
using System;
using System.Drawing;
using Rectangle = Autodesk.Revit.DB.Rectangle;

namespace Welvidor.RevitAPI.Geometry;

public static partial class RectangleExtensions
{
	/// <summary>The rectangle (in screen pixels) scaled to 96-dpi units, as WPF windows are placed.</summary>
	public static Rectangle GetScaledRectangle(this Rectangle rect)
	{
		double scale;
		using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
			scale = 96.0 / g.DpiX;
		return new Rectangle((int)(rect.Left * scale), (int)(rect.Top * scale), (int)(rect.Right * scale), (int)(rect.Bottom * scale));
	}
}
