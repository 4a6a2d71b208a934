namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Parameter set a fitting being installed asks for; picks its parameter view.</summary>
    public enum InstallFittingParameters
    {
        NoParameters,
        YFittingParameters,
        SFittingParameters,
        BFittingParameters,
        Parametric_Vent_45deg,
    }
}
