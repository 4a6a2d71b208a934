namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Part work whose calculation network holds the parts' calculated properties.
	/// </summary>
	public interface IRevCalculationNetworkPartProperties
	{
	}
}
