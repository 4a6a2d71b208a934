// Stand-in for Autodesk.Revit.DB.ViewFamilyType of the Autodesk Revit API (the host program, which is not rebuilt): the template new views of the type get.
namespace Autodesk.Revit.DB;

public partial class ViewFamilyType
{
	public ElementId DefaultTemplateId { get; set; } = ElementId.InvalidElementId;
}
