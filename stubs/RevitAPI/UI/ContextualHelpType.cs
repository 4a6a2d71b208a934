// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public enum ContextualHelpType
{
	None = 0,
	Url = 1,
	ContextId = 2,
	ChmFile = 3,
	HelpFile = 4
}
