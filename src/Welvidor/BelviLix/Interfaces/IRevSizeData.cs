using System.Collections.Generic;

namespace Welvidor.BelviLix.Interfaces
{
	/// <summary>
	/// The size variants of a product family and the one chosen.
	/// </summary>
	public interface IRevSizeData
	{
		IRevProduct activeVariant { get; }
		List<IRevProduct> variants { get; }
		bool setActiveSize(string width, string height);
		bool setActiveVariant(string productId);
	}
}
