using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The range a tool works on: every element, elements picked now, the elements selected
    /// before the tool started, or the elements on chosen levels. As flags, the ranges a range
    /// selector offers.
    /// </summary>
    [Flags]
    public enum RangeType
    {
        None = 0,
        All = 1,
        Selection = 2,
        PreSelected = 4,
        Levels = 8
    }
}
