// Stand-in for Autodesk.Revit.Exceptions.ArgumentNullException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class ArgumentNullException : ArgumentException
{
	public ArgumentNullException()
	{
	}

	public ArgumentNullException(string message)
		: base(message)
	{
	}
}
