namespace Welvidor.BelviLix
{
	/// <summary>
	/// How showing a BCF report ended.
	/// </summary>
	public enum CRevBcfReportStatus
	{
		ok,
		cancel,
		error
	}
}
