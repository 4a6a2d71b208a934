// Stand-in for Autodesk.Revit.DB.IntersectionResult of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class IntersectionResult
{
	public IntersectionResult()
	{
	}

	internal IntersectionResult(XYZ point, double distance, double parameter)
	{
		XYZPoint = point;
		Distance = distance;
		Parameter = parameter;
	}

	public XYZ XYZPoint { get; internal set; }

	public double Distance { get; internal set; }

	public double Parameter { get; internal set; }

	public UV UVPoint { get; internal set; }
}
