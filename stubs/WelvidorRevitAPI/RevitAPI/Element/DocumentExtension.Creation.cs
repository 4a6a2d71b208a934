// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): placing family instances straight on a document.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Welvidor.RevitAPI.Element;
using Document = Autodesk.Revit.DB.Document;
using RevitElement = Autodesk.Revit.DB.Element;

public static partial class DocumentExtension
{
	public static FamilyInstance NewFamilyInstance(this Document doc, XYZ location, FamilySymbol symbol, StructuralType structuralType) => doc.Create.NewFamilyInstance(location, symbol, structuralType);

	public static FamilyInstance NewFamilyInstance(this Document doc, XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) => doc.Create.NewFamilyInstance(location, symbol, level, structuralType);

	public static FamilyInstance NewFamilyInstance(this Document doc, XYZ location, FamilySymbol symbol, RevitElement host, StructuralType structuralType) => doc.Create.NewFamilyInstance(location, symbol, host, structuralType);

	public static FamilyInstance NewFamilyInstance(this Document doc, Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol) => doc.Create.NewFamilyInstance(reference, location, referenceDirection, symbol);
}
