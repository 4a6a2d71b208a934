/*
 * Ribbon loading phases as plain values, with no transition logic attached.
 */
namespace DalneNex.Connect.Common.Enums
{
    public enum RibbonLoadingState
    {
        Unknown,
        Requested,
        NormalLoading,
        DelayedLoading,
        Idle
    }
}
