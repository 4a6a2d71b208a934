// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Attributes;

public enum TransactionMode
{
	Manual = 1,
	ReadOnly = 2
}
