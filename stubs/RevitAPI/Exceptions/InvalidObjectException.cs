// Stand-in for Autodesk.Revit.Exceptions.InvalidObjectException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class InvalidObjectException : ApplicationException
{
	public InvalidObjectException()
	{
	}

	public InvalidObjectException(string message)
		: base(message)
	{
	}
}
