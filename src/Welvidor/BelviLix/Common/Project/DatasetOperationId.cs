namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// Specifies dataset refererence operations supported by UI.
    /// </summary>
    public enum DatasetOperationId
    {
        /// <summary> No operation </summary>
        None   = 0,
        /// <summary> Manage dataset dialog </summary>
        Manage = 1
    };
}
