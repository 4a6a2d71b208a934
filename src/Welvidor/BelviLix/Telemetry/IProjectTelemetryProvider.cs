namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// A link of the project telemetry chain: gives the bundle of properties it knows.
    /// </summary>
    internal interface IProjectTelemetryProvider
    {
        DataBundle GetDataBundle();
    }
}
