namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Severity of an error shown in a connection dialog.
    /// </summary>
    public enum CRevErrorType
    {
        info,
        error,
        fatalError
    }
}
