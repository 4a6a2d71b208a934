// Stand-in for Autodesk.Revit.DB.AngularDimension of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class AngularDimension : Dimension
{
	public static AngularDimension Create(Document document, View dbView, Arc arc, System.Collections.Generic.IList<Reference> references, DimensionType dimensionType)
	{
		AngularDimension dimension = new AngularDimension { Curve = arc, TypeId = dimensionType?.Id ?? ElementId.InvalidElementId, OwnerViewId = dbView?.Id ?? ElementId.InvalidElementId };
		foreach (Reference reference in references)
		{
			dimension.References.Append(reference);
		}
		return document.AddElement(dimension);
	}
}
