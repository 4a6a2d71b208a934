// Stand-in for Autodesk.Revit.UI.UIView of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

/// <summary>An open view window; nothing is drawn, so its rectangle and zoom are empty.</summary>
public partial class UIView
{
	internal UIView(ElementId viewId)
	{
		ViewId = viewId;
	}

	public ElementId ViewId { get; }

	public Rectangle GetWindowRectangle() => new Rectangle(0, 0, 0, 0);

	public IList<XYZ> GetZoomCorners() => new List<XYZ> { XYZ.Zero, XYZ.Zero };

	public void Zoom(double zoomFactor)
	{
	}

	public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2)
	{
	}

	public void ZoomToFit()
	{
	}

	public void Close()
	{
	}
}
