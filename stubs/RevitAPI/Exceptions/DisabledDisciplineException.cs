// Stand-in for Autodesk.Revit.Exceptions.DisabledDisciplineException of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.Exceptions;

public partial class DisabledDisciplineException : ApplicationException
{
	public DisabledDisciplineException()
	{
	}

	public DisabledDisciplineException(string message)
		: base(message)
	{
	}
}
