namespace Welvidor.BelviLix
{
	/// <summary>
	/// Version choice of a BCF report export; the export settings dialog's versionType (1 by
	/// default) holds these values.
	/// </summary>
	public enum CRevBcfExportReportVersionType
	{
	}
}
