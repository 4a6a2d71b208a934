namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// How the sprinkler calculation sets the network's pressure.
	/// </summary>
	public enum PressureMethod
	{
		pumpPressure,
		feedPointPressure,
		minimumPressure
	}
}
