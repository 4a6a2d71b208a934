// Stand-in for Autodesk.Revit.UI.FaceBasedPlacementType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum FaceBasedPlacementType
{
	Default = 0,
	PlaceOnFace = 1,
	PlaceOnVerticalFace = 2,
	PlaceOnWorkPlane = 3
}
