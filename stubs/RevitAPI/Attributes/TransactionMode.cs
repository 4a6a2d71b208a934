// Stand-in for Autodesk.Revit.Attributes.TransactionMode of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Attributes;

public enum TransactionMode
{
	Automatic = 0,
	Manual = 1,
	ReadOnly = 2
}
