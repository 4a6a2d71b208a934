namespace Welvidor.BelviLix
{
    /// <summary>
    /// BCF topic export formats; the values are the export settings dialog's reportType (0 to 4).
    /// </summary>
    public enum CRevBcfExportReportType
    {
        bcf,
        spreadsheet,
        pdf,
        excel,
        print
    }
}
