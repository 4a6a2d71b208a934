// Stand-in for Autodesk.Revit.DB.Document of the Autodesk Revit API (the host program, which is not rebuilt): the family document's element factory.
namespace Autodesk.Revit.DB;

public partial class Document
{
	/// <summary>The factory of a family document; null for a project.</summary>
	public Autodesk.Revit.Creation.FamilyItemFactory FamilyCreate => IsFamilyDocument ? new Autodesk.Revit.Creation.FamilyItemFactory(this) : null;
}
