// Stand-in for Autodesk.Revit.DB.Electrical.WireType of the Autodesk Revit API (the host program, which is not rebuilt): its material.
namespace Autodesk.Revit.DB.Electrical;

public partial class WireType
{
	public WireMaterialType WireMaterial { get; set; }
}
