using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Fills the list with the matching products and returns the result code that
	/// CRevAirTerminalToSpaceVM shows (0 none, 1 family locked, -1 distances, -2 no valid products).
	/// </summary>
	public delegate int GetProductItemsDelegate(List<CRevArrayProductItemVM> items);
}
