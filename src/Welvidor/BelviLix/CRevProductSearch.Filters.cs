using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix;

public partial class CRevProductSearch
{
    /// <summary>
    /// The search's conditions: a product property (group and property id) and the range its value
    /// must fall in.
    /// </summary>
    private readonly List<Tuple<int, int, double, double>> m_filters = new List<Tuple<int, int, double, double>>();

    public CRevProductSearch(CRevProductSource productSource)
    {
        m_productSource = productSource;
    }

    /// <summary>
    /// The property must have the value.
    /// </summary>
    public bool addFilter(int groupId, int propertyId, double value)
    {
        return addFilter(groupId, propertyId, value, value);
    }

    /// <summary>
    /// The property's value must be within minValue..maxValue; false for an empty range.
    /// </summary>
    public bool addFilter(int groupId, int propertyId, double minValue, double maxValue)
    {
        if (double.IsNaN(minValue) || double.IsNaN(maxValue) || minValue > maxValue)
            return false;
        m_filters.Add(Tuple.Create(groupId, propertyId, minValue, maxValue));
        return true;
    }
}
