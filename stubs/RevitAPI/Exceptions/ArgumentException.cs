// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class ArgumentException : System.ArgumentException
{
	public ArgumentException()
	{
	}

	public ArgumentException(string message)
		: base(message)
	{
	}
}
