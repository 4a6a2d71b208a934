namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// The columns of the wire type table, in the order a row's cells are made.
	/// </summary>
	public enum WireTypeColumn
	{
		RowIndex,
		InUse,
		Name,
		CableClassification,
		Material,
		Weight,
		Width,
		Height,
		NbrOfPhases,
		NbrOfNeutrals,
		NbrOfPEs,
		PhaseConductor,
		PEConductor,
		ConductorArrangements,
		Insulations,
		NeutralConductor
	}
}
