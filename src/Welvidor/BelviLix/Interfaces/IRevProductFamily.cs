namespace Welvidor.BelviLix.Interfaces
{
	/// <summary>
	/// A product family: its code, class, preview and the size variants to choose from.
	/// </summary>
	public interface IRevProductFamily : IRevProduct
	{
		System.Drawing.Image previewImage { get; }
		IRevSizeData sizeData { get; }
	}
}
