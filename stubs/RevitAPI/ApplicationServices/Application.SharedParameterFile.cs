// Stand-in for Autodesk.Revit.ApplicationServices.Application of the Autodesk Revit API (the host program, which is not rebuilt): the shared parameter file, for the maker's helper library.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices;

public partial class Application
{
	private readonly DefinitionFile sharedParameterFile = new DefinitionFile();

	/// <summary>The session's shared parameter file (kept in memory).</summary>
	public DefinitionFile OpenSharedParameterFile() => sharedParameterFile;
}
