// Stand-in for Autodesk.Revit.UI.PromptForFamilyInstancePlacementOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class PromptForFamilyInstancePlacementOptions
{
	public FaceBasedPlacementType FaceBasedPlacementType { get; set; }

	public bool PlaceAirTerminalOnDuct { get; set; }
}
