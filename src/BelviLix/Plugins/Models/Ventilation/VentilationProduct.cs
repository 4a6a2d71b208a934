namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>A product to insert; Class is its product class, e.g. "CoolingBeamType" or "FancoilUnitType".</summary>
    public class VentilationProduct
    {
        public string Class { get; set; }
    }
}
