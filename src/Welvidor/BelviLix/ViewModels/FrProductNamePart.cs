namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A part of a product's name in find and replace's name format.
	/// </summary>
	public enum FrProductNamePart
	{
		Name,
		UserCode,
		Manufacturer
	}
}
