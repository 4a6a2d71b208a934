namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// The calculation a network provider picks its network for.
	/// </summary>
	public enum CalculationDiscipline
	{
		Ventilation,
		Thermal,
		DomesticWater,
		Sprinkler,
		Drainage,
		Gas
	}
}
