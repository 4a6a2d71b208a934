namespace Welvidor.BelviLix.Common.Export
{
    /// <summary>
    /// Indicates the status of generic export process.
    /// </summary>
    public enum ExportStatusCode
    {
		/// <summary>
		/// Only zero means success; every other code is some kind of failure.
		/// </summary>
		Succeed = 0,
        Failed = 1,
        MissingTemplate = 2
    };
}
