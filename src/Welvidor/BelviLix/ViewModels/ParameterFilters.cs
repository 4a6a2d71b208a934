using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The entries of the parameter filter list (CRevFilterListVM): each entry's Id is one of these
    /// flags, and the active ones together make the filter mask. The non-common entry has flag 16
    /// (CRevFilterListVM.includeNonCommonFilter); the others take the flags below it.
    /// </summary>
    [Flags]
    public enum ParameterFilters : long
    {
        Shared = 1,
        NonShared = 2,
        Type = 4,
        Instance = 8,
        parameterItemIsCommon = 16,
    }
}
