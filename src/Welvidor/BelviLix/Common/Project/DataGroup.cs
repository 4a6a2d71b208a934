namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// Defines the type of data, whether it is common data or rule set specific data.
    /// </summary>
    public enum DataGroup
    {
        /// <summary>
        /// Zero marks a group that has not been set yet; Common is the only assigned group.
        /// </summary>
        UnInitialized = 0,
        Common = 1
    };
}
