namespace Welvidor.BelviLix.Telemetry
{
    internal static class TelemetryData
    {
        /// <summary>
        /// Longest text the telemetry service keeps in one field.
        /// </summary>
        public const int NewRelicFieldMaxLength = 4096;
    }
}
