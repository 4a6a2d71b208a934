namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Which parameter set the install fitting dialog shows.
	/// </summary>
	public enum InstallFittingParameters
	{
		NoParameters,
		YFittingParameters,
		SFittingParameters,
		BFittingParameters,
		Parametric_Vent_45deg
	}
}
