// Stand-in for Autodesk.Revit.Exceptions.OperationCanceledException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class OperationCanceledException : ApplicationException
{
	public OperationCanceledException()
	{
	}

	public OperationCanceledException(string message)
		: base(message)
	{
	}
}
