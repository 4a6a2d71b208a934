namespace Welvidor.BelviLix.Interfaces
{
	/// <summary>
	/// A product options view model that edits a product's data.
	/// </summary>
	public interface IRevProductDataControl
	{
	}
}
