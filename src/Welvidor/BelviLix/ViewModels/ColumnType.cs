namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// The kind of value a wire type table cell holds.
	/// </summary>
	public enum ColumnType
	{
		Int,
		Bool,
		String,
		Double,
		StringAndDouble
	}
}
