namespace Welvidor.BelviLix
{
    /// <summary>
    /// Version of an exported BCF report; the export settings dialog's versionType.
    /// </summary>
    public enum CRevBcfExportReportVersionType
    {

    }
}
