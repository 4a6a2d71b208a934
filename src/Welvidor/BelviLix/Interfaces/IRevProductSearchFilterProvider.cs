namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// Gives a product search its filters; false when the search cannot be filtered.
    /// </summary>
    public interface IRevProductSearchFilterProvider
    {
        bool initProductSearchFilters(IRevProductSearch productSearch);
    }
}
