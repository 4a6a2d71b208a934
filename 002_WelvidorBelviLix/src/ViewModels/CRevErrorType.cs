namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Weight of a message in a connection tool's error list.
	/// </summary>
	public enum CRevErrorType
	{
		info,
		error,
		fatalError
	}
}
