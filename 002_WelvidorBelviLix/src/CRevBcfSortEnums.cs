namespace Welvidor.BelviLix
{
    /// <summary>
    /// BCF topic sort orders; the sort list's item ids.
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
