// Stand-in for Autodesk.Revit.DB.TagMode of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum TagMode
{
	TM_ADDBY_CATEGORY = 0,
	TM_ADDBY_MULTICATEGORY = 1,
	TM_ADDBY_MATERIAL = 2
}
