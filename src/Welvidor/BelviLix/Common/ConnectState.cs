namespace Welvidor.BelviLix.Common
{
	/// <summary>
	/// Outcome of a segment-connect pass.
	/// </summary>
	public enum ConnectState
	{
		Successful,
		NoFittinginProject,
		RevitCommitError,
		UnkownError
	}
}
