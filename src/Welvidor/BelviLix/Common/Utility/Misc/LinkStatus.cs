namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Defines synchronization status of elements or index
    /// </summary>
    public enum LinkStatus
    {
        /// <summary>
        /// None is zero, so a default status means that no link exists at all.
        /// </summary>
        None = 0,
        BiDirectional = 1,
        UniDirectional = 2,
        Incomplete = 3,
        Broken = 4
    }
}
