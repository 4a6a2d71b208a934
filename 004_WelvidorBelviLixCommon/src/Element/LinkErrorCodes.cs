namespace Welvidor.BelviLix.Common.Element
{
    public enum LinkErrorCodes
    {
        /// <summary>
        /// Each value is a single bit, so the codes can be combined with bitwise OR.
        /// </summary>
        ProjectIdConflict = 0x0004,
        ProjectNameInconsistency = 0x0008,
    }
}
