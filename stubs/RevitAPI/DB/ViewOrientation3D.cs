// Stand-in for Autodesk.Revit.DB.ViewOrientation3D of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ViewOrientation3D
{
	public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
	{
		EyePosition = eyePosition;
		UpDirection = upDirection;
		ForwardDirection = forwardDirection;
	}

	public XYZ EyePosition { get; set; }

	public XYZ UpDirection { get; set; }

	public XYZ ForwardDirection { get; set; }
}
