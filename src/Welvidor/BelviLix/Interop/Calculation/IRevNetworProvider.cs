namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Gives a calculation the network it works on (picked, preselected or passed in).
	/// </summary>
	public interface IRevNetworProvider
	{
		bool tryGetNetwork(ref CRevNetworkNew network);
	}
}
