// Stand-in for Autodesk.Revit.DB.DimensionStyleType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum DimensionStyleType
{
	Linear = 0,
	Angular = 1,
	Radial = 2,
	ArcLength = 3,
	SpotElevation = 4,
	SpotCoordinate = 5,
	SpotSlope = 6,
	Diameter = 7,
	AlignmentStationLabel = 8,
	LinearFixed = 9,
	DiameterLinked = 10
}
