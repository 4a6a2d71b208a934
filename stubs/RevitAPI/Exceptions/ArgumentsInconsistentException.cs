// Stand-in for Autodesk.Revit.Exceptions.ArgumentsInconsistentException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class ArgumentsInconsistentException : ArgumentException
{
	public ArgumentsInconsistentException()
	{
	}

	public ArgumentsInconsistentException(string message)
		: base(message)
	{
	}
}
