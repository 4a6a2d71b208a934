namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// The properties a telemetry bundle carries; the name is the field name sent.
    /// </summary>
    internal enum TelemetryProperties
    {
        ProjectID,
        Trigger,
        ProjectManagement,
        FileSharing,
        DatasetFileSize,
        ScreenResolution,
        TextScaling,
        SystemLocale,
        Platform,
        PlatformLng,
        PlatformCommand,
        PlatformCommandCount,
        BelviLixCommandCount,
        Manufacturer,
        ProductCode,
        ProductClass,
        ExceptionName,
        ExceptionInfo
    }
}
