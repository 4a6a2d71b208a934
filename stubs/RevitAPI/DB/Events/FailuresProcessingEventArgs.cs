// Stand-in for Autodesk.Revit.DB.Events.FailuresProcessingEventArgs of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public partial class FailuresProcessingEventArgs : System.EventArgs
{
	private readonly FailuresAccessor accessor;

	internal FailuresProcessingEventArgs(FailuresAccessor accessor)
	{
		this.accessor = accessor;
	}

	internal FailureProcessingResult ProcessingResult { get; private set; } = FailureProcessingResult.Continue;

	public FailuresAccessor GetFailuresAccessor() => accessor;

	public void SetProcessingResult(FailureProcessingResult result) => ProcessingResult = result;
}
