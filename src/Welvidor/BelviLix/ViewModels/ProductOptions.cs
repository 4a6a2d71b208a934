namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Which options page the product selection shows for a product type.
	/// </summary>
	public enum ProductOptions
	{
		ELECTRICAL,
		Fan,
		DampConlyAirVentUnit,
		MultiCoil,
		Radiator
	}
}
