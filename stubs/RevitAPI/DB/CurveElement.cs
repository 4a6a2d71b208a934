// Stand-in for Autodesk.Revit.DB.CurveElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class CurveElement : Element
{
	public Curve GeometryCurve
	{
		get => (Location as LocationCurve)?.Curve;
		set => Location = new LocationCurve(value);
	}

	public Element LineStyle { get; set; }
}
