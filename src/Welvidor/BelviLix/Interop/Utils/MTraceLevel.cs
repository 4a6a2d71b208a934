namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// Trace level, passed to the native trace as a number.
    /// </summary>
    public enum MTraceLevel
    {
        Error = 1,
        Warning = 2,
        Note = 3
    }
}
