// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

/// <summary>The help a ribbon item opens on F1.</summary>
public partial class ContextualHelp
{
	public ContextualHelp(ContextualHelpType helpType, string helpPath)
	{
		HelpType = helpType;
		HelpPath = helpPath;
	}

	public ContextualHelpType HelpType { get; }

	public string HelpPath { get; }
}
