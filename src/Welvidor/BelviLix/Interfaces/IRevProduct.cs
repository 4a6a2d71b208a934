namespace Welvidor.BelviLix.Interfaces
{
	/// <summary>
	/// One product (size variant) of the product data: its ids, code, description and class.
	/// </summary>
	public interface IRevProduct
	{
		string id { get; }
		string headerId { get; }
		string code { get; }
		string description { get; }
		bool isMC { get; }
		CRevProductClassification classification { get; }
	}
}
