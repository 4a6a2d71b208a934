// Stand-in for Autodesk.Revit.DB.Mechanical.Space of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public partial class Space : SpatialElement
{
	public bool IsPointInSpace(XYZ point) => Contains(point);

	public Zone Zone { get; internal set; }

	public double DesignSupplyAirflow { get; set; }

	public double DesignReturnAirflow { get; set; }

	public double DesignExhaustAirflow { get; set; }

	public ReturnAirflowType ReturnAirflow { get; set; }

	public double DesignHeatingLoad { get; set; }

	public double DesignCoolingLoad { get; set; }

	public double DesignLightingLoad { get; set; }

	public double DesignPowerLoad { get; set; }

	public double ActualLightingLoad { get; set; }

	public double ActualPowerLoad { get; set; }

	public BaseLoadOn LightingLoadUnit { get; set; }

	public BaseLoadOn PowerLoadUnit { get; set; }
}
