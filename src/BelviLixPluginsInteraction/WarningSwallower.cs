using Autodesk.Revit.DB;

namespace BelviLixPluginsInteraction
{
	/// <summary>
	/// Deletes the warnings of a transaction so that it commits without asking; errors stay and
	/// roll it back.
	/// </summary>
	public class WarningSwallower : IFailuresPreprocessor
	{
		public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
		{
			failuresAccessor.DeleteAllWarnings();
			return FailureProcessingResult.Continue;
		}
	}
}
