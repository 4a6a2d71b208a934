namespace Welvidor.BelviLix
{
	/// <summary>
	/// Sorting of the BCF manager's topic list; the sort list items carry these values as their Id.
	/// </summary>
	public enum CRevBcfSortEnums
	{
		sortByTitle,
		sortByStatus,
		sortByType,
		sortByTime,
		sortError
	}
}
