namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Whose commands a project's command counter counts.
    /// </summary>
    internal enum CommandCountApp
    {
        Revit,
        BelviLix
    }
}
