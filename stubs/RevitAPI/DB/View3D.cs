// Stand-in for Autodesk.Revit.DB.View3D of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class View3D : View
{
	public bool IsPerspective { get; internal set; }

	public bool IsLocked { get; internal set; }

	public ViewOrientation3D GetOrientation() => new ViewOrientation3D(Origin, UpDirection, ViewDirection.Negate());

	public void SetOrientation(ViewOrientation3D orientation)
	{
		Origin = orientation.EyePosition;
		UpDirection = orientation.UpDirection;
		ViewDirection = orientation.ForwardDirection.Negate();
		RightDirection = UpDirection.CrossProduct(ViewDirection);
	}

	/// <summary>
	/// Accepts any type id and needs no open transaction, whereas Revit throws for a type that is
	/// not a 3D view family type or for a call outside a transaction.
	/// </summary>
	public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
	{
		XYZ direction = new XYZ(1, 1, 1).Normalize();
		XYZ up = new XYZ(-1, -1, 2).Normalize();
		View3D view = new View3D { TypeId = viewFamilyTypeId, ViewType = ViewType.ThreeD, Name = "{3D}", ViewDirection = direction, UpDirection = up, RightDirection = up.CrossProduct(direction) };
		view.Category = document.GetCategory(BuiltInCategory.OST_Views);
		return document.AddElement(view);
	}
}
