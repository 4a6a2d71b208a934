// Stand-in for Autodesk.Revit.Creation.FamilyItemFactory of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Creation;

/// <summary>Makes new elements in a family document; the instance placing is the document factory's.</summary>
public partial class FamilyItemFactory : Document
{
	internal FamilyItemFactory(Autodesk.Revit.DB.Document document) : base(document)
	{
	}
}
