// Stand-in for Autodesk.Revit.DB.Definition of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public abstract partial class Definition
{
	public string Name { get; internal set; }

	internal StorageType StorageType { get; set; } = StorageType.String;

	internal ElementId Id { get; set; } = ElementId.InvalidElementId;
}
