namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Piping part classes by which the picked start elements of a calculation are grouped
	/// (supply and return of heating water, cold and hot domestic water, fire protection).
	/// </summary>
	public enum RevitPartClass
	{
		ProjectPipingHeatingWater,
		PipingHeatingWaterReturn,
		ProjectPipingColdWater,
		ProjectPipingHotWater,
		PipingFireProtection
	}
}
