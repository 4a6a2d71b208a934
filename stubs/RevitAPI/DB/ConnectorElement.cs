// Stand-in for Autodesk.Revit.DB.ConnectorElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ConnectorElement : Element
{
	public Domain Domain { get; internal set; }

	public XYZ Origin { get; internal set; } = XYZ.Zero;
}
