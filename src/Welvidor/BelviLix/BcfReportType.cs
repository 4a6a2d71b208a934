namespace Welvidor.BelviLix
{
	/// <summary>
	/// Where the topics handed to the BCF manager come from.
	/// </summary>
	public enum BcfReportType
	{
		clash,
		commonExternal
	}
}
