namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A window view model whose choices can be saved to and loaded from a selection file.
	/// </summary>
	public interface IRevSelectionApplicableVM
	{
	}
}
