namespace Welvidor.BelviLix
{
	/// <summary>
	/// How the BCF manager takes in new topics: clear the list and add, or save the old ones first.
	/// </summary>
	public enum BcfReportOpeningMethod
	{
		clearAndAdd,
		saveAndClearAdd
	}
}
