namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A parameter item whose value is edited in a dialog of its own.
	/// </summary>
	public interface IRevEditableItemVM
	{
	}
}
