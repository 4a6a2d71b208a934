// Stand-in for Autodesk.Revit.Exceptions.ApplicationException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class ApplicationException : System.ApplicationException
{
	public ApplicationException()
	{
	}

	public ApplicationException(string message)
		: base(message)
	{
	}
}
