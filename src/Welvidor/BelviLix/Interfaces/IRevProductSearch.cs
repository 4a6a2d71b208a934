namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// A product search narrowed by property filters: a property (group and id) at a value, or
    /// within a range. False when the filter cannot be added.
    /// </summary>
    public interface IRevProductSearch
    {
        bool addFilter(int groupId, int propertyId, double value);

        bool addFilter(int groupId, int propertyId, double minValue, double maxValue);
    }
}
