// Stand-in for Autodesk.Revit.DB.FailureHandlingOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FailureHandlingOptions
{
	internal IFailuresPreprocessor Preprocessor { get; private set; }

	internal bool ClearAfterRollback { get; private set; }

	internal bool DelayedMiniWarnings { get; private set; }

	public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
	{
		Preprocessor = preprocessor;
		return this;
	}

	public FailureHandlingOptions SetClearAfterRollback(bool clear)
	{
		ClearAfterRollback = clear;
		return this;
	}

	public FailureHandlingOptions SetDelayedMiniWarnings(bool delayed)
	{
		DelayedMiniWarnings = delayed;
		return this;
	}
}
