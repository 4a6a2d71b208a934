namespace Welvidor.BelviLix.Electrical.Element
{
    /// <summary>
    /// Core materials, arrangements and insulation of a wire type's conductors. The names are the
    /// values written to the wire type's conductor parameters and read back from them.
    /// </summary>
    public class ConductorProperties
    {
        public MaterialType PhaseConductorCore { get; set; }

        public MaterialType NeutralConductorCore { get; set; }

        public MaterialType PEConductorCore { get; set; }

        public WireArrangement LiveConductorType { get; set; }

        public WireArrangement PEConductorType { get; set; }

        public WireInsulation Insulation { get; set; }

        public string PhaseMaterialName => PhaseConductorCore.ToString();

        public string NeutralMaterialName => NeutralConductorCore.ToString();

        public string PEMaterialName => PEConductorCore.ToString();

        public string InsulationName => Insulation.ToString();
    }
}
