using Autodesk.Revit.DB;

namespace BelviLixPluginsInteraction
{
	/// <summary>
	/// Transaction helpers of the modify tools: a transaction handed here commits through the
	/// warnings it raises instead of stopping on them.
	/// </summary>
	public static class RevitTransactionInteraction
	{
		/// <summary>
		/// Cleared by the segment-connect tool before it opens its transactions.
		/// </summary>
		public static bool g_canUseFailureDefinitionId;

		public static void SetErrorFailureHandling(Transaction tran)
		{
			FailureHandlingOptions options = tran.GetFailureHandlingOptions();
			options.SetFailuresPreprocessor(new WarningSwallower());
			options.SetClearAfterRollback(true);
			tran.SetFailureHandlingOptions(options);
		}
	}
}
