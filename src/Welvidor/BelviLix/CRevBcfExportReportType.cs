namespace Welvidor.BelviLix
{
	/// <summary>
	/// What the BCF manager exports to; the export settings dialog's reportType holds these values
	/// (only 1 to 3 offer a version choice).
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
