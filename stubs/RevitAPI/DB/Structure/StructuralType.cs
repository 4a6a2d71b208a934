// Stand-in for Autodesk.Revit.DB.Structure.StructuralType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Structure;

public enum StructuralType
{
	NonStructural = 0,
	Beam = 1,
	Brace = 2,
	Column = 3,
	Footing = 4,
	UnknownFraming = 5
}
