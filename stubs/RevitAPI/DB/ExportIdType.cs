// Stand-in for Autodesk.Revit.DB.ExportIdType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum ExportIdType
{
	OmniClassNumberEcuation = 0
}
