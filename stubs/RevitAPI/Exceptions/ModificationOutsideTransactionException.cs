// Stand-in for Autodesk.Revit.Exceptions.ModificationOutsideTransactionException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class ModificationOutsideTransactionException : ApplicationException
{
	public ModificationOutsideTransactionException()
	{
	}

	public ModificationOutsideTransactionException(string message)
		: base(message)
	{
	}
}
