namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A list item standing for a system type element.
	/// </summary>
	public interface IRevSystemTypeItemVM
	{
	}
}
