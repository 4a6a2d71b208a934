// Stand-in for Autodesk.Revit.UI.RevitCommandId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.UI;

public partial class RevitCommandId
{
	private RevitCommandId(string name)
	{
		Name = name;
	}

	public string Name { get; }

	public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) => new RevitCommandId("ID_" + postableCommand);

	public static RevitCommandId LookupCommandId(string name) => new RevitCommandId(name);

	public override string ToString() => Name;
}
