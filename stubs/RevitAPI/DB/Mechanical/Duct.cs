// Stand-in for Autodesk.Revit.DB.Mechanical.Duct of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Mechanical;

public partial class Duct : MEPCurve
{
	public DuctType DuctType
	{
		get => Document?.GetElement(GetTypeId()) as DuctType;
		set => ChangeTypeId(value.Id);
	}

	public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
	{
		Duct curve = Create<Duct>(document, ductTypeId, levelId, startPoint, endPoint, BuiltInCategory.OST_DuctCurves, Domain.DomainHvac);
		curve.SystemTypeId = systemTypeId;
		return curve;
	}

	internal ElementId SystemTypeId { get; set; } = ElementId.InvalidElementId;
}
