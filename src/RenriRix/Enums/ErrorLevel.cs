namespace RenriRix.Enums
{
    /// <summary>
    /// Severity of a logged or shown error. Same numbers as Connect's ConnectErrorLevel, which is
    /// cast to and from it.
    /// </summary>
    public enum ErrorLevel
    {
        INFO = 0,
        WARNING = 1,
        ERROR = 2,
        FATAL = 3
    }
}
