// Stand-in for Autodesk.Revit.Exceptions.InvalidOperationException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class InvalidOperationException : ApplicationException
{
	public InvalidOperationException()
	{
	}

	public InvalidOperationException(string message)
		: base(message)
	{
	}
}
