namespace Welvidor.BelviLix.Interfaces
{
	/// <summary>
	/// An object whose data properties can be listed.
	/// </summary>
	public interface IRevPropertyObject
	{
		CRevPropertyContainer dataProperties { get; }
	}
}
