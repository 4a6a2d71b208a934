// Stand-in for Autodesk.Revit.DB.ModelPath of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class ModelPath
{
	internal ModelPath(string path)
	{
		Path = path;
	}

	internal string Path { get; }

	public bool ServerPath => false;

	public string CentralServerPath => string.Empty;

	public bool Empty => string.IsNullOrEmpty(Path);
}
