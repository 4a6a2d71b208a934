// Stand-in for Autodesk.Revit.DB.ReferenceWithContext of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ReferenceWithContext
{
	internal ReferenceWithContext(Reference reference, double proximity)
	{
		Reference = reference;
		Proximity = proximity;
	}

	internal Reference Reference { get; }

	public double Proximity { get; }

	public Reference GetReference() => Reference;
}
