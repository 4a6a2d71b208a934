using System;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Electrical.Element
{
    /// <summary>
    /// The calculation data of a Revit wire type: its conductor properties, sizes and counts.
    /// The conductor materials and insulation are read from the wire type's conductor parameters;
    /// a wire type that does not carry them yet is a draft with the default properties.
    /// </summary>
    public class WireTypeData
    {
        public WireTypeData(WireType wireType)
        {
            WireTypeElement = wireType;
            ConductorProperties = new ConductorProperties();

            string phase = null;
            IsDraft = !CElementParameters.tryGetValue(wireType, CSharedParamId.CONDUCTOR_PHASE_MATERIAL, ref phase);
            ConductorProperties.PhaseConductorCore = readEnum(phase, ConductorProperties.PhaseConductorCore);

            string text = null;
            if (CElementParameters.tryGetValue(wireType, CSharedParamId.CONDUCTOR_PE_MATERIAL, ref text))
                ConductorProperties.PEConductorCore = readEnum(text, ConductorProperties.PEConductorCore);
            text = null;
            if (CElementParameters.tryGetValue(wireType, CSharedParamId.VIEW_REV_PROJECT_WIREPENMATERIAL, ref text))
                ConductorProperties.NeutralConductorCore = readEnum(text, ConductorProperties.NeutralConductorCore);
            text = null;
            if (CElementParameters.tryGetValue(wireType, CSharedParamId.CONDUCTOR_INSULATION_MATERIAL, ref text))
                ConductorProperties.Insulation = readEnum(text, ConductorProperties.Insulation);

            double value = 0.0;
            if (CElementParameters.tryGetValue(wireType, CSharedParamId.CABLE_SIZE_WIDTH, ref value))
                Width = value;
            if (CElementParameters.tryGetValue(wireType, CSharedParamId.CABLE_SIZE_HEIGHT, ref value))
                Height = value;
            if (CElementParameters.tryGetValue(wireType, CSharedParamId.Weight_per_unit_length, ref value))
                Weight = value;
        }

        public WireType WireTypeElement { get; private set; }

        public ConductorProperties ConductorProperties { get; private set; }

        /// <summary>
        /// True while the wire type does not carry the conductor parameters.
        /// </summary>
        public bool IsDraft { get; set; }

        public bool InUse { get; set; }

        public string CableClassification { get; set; }

        public double PhSize { get; set; }

        public double NSize { get; set; }

        public double PESize { get; set; }

        public double Weight { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public int NumberOfPhases { get; set; }

        public int NumberOfNeutrals { get; set; }

        public int NumberOfPEs { get; set; }

        private static T readEnum<T>(string text, T defaultValue) where T : struct
        {
            return Enum.TryParse(text, out T value) ? value : defaultValue;
        }
    }
}
