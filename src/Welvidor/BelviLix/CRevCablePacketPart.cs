/*
 * Represents one conduit element of a cable packet and collects the cable totals and neighbour
 * links gathered for it. It also supplies static helpers that derive a cable's name, unit weight,
 * width and height from a circuit. Manual values on the circuit instance win over the wire type's
 * values, and in that case a synthetic name is built from the rounded manual values.
 * addParameterBindings binds the three manual parameters to the electrical circuit category, so
 * circuits can carry the instance-level values that getCableData reads first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{

    /// <summary>
    /// Extends CRevElement with packet data: running totals of weight, cross-section area and
    /// width, links to the neighbour part upstream and the next part downstream along the path, and
    /// the set of circuits routed through the part.
    /// </summary>
    public class CRevCablePacketPart : CRevElement
    {
        bool m_isFirstPart = false;
        bool m_emptyUnion = false;
        double m_totalUnitWeigt = 0.0;
        double m_totalCrossSectionArea = 0.0;
        CRevCablePacketPart m_upsideNeighbour = null;
        CRevCablePacketPart m_downsideNeighbourByPath = null;
        Dictionary<string, int> m_cables = null;
        Dictionary<string, int> m_cableIds = null;
        Dictionary<string, int> m_circuitIds = null;
        /// <summary>
        /// Holds circuit ids so that each circuit is registered on a part at most once, through
        /// addCircuit.
        /// </summary>
        HashSet<ElementId> m_circuits = null;
        bool m_isUnion = false;

        double m_totalWidth = 0;

        public CRevCablePacketPart(Element element) : base(element)
        {
            m_cables = new Dictionary<string, int>();
            m_cableIds = new Dictionary<string, int>();
            m_circuitIds = new Dictionary<string, int>();
            m_circuits = new HashSet<ElementId>();
        }

        public bool isUnion { get { return m_isUnion; } }
        public HashSet<ElementId> circuits { get { return m_circuits; } }

        public bool isFirstPart
        {
            get { return m_isFirstPart; }
            set { m_isFirstPart = value; }
        }

        public bool emptyUnion
        {
            get { return m_emptyUnion; }
            set { m_emptyUnion = value; }
        }

        public double totalUnitWeigt
        {
            get { return m_totalUnitWeigt; }
            set { m_totalUnitWeigt = value; }
        }

        public double totalCrossSectionArea
        {
            get{return m_totalCrossSectionArea;}
            set { m_totalCrossSectionArea = value; }
        }

        public CRevCablePacketPart upsideNeighbour
        {
            get { return m_upsideNeighbour; }
            set { m_upsideNeighbour = value; }
        }

        public CRevCablePacketPart downsideNeighbourByPath
        {
            get { return m_downsideNeighbourByPath; }
            set { m_downsideNeighbourByPath = value; }
        }
        public double totalWidth 
        {
            get { return m_totalWidth; }
            set{ m_totalWidth = value; }
        }

        /// <summary>
        /// Returns false only when the circuit or wire type is null; every other path returns true.
        /// The ref arguments receive the values that were read, and a manual value of 0 counts as
        /// not set.
        /// </summary>
        public static bool getCableData(ElectricalSystem circuit, WireType circuitWireType, ref string cableName, ref double unitWeight, ref double width, ref double height)
        {
            if (circuit is null || circuitWireType is null)
                return false;

            // Client want to give option to manually define cable data.
            // Cable properties can be defined in instance or type level
            // Instance level cable properties have more priority than
            // type level cable properties (if those are defined)
            using(CElementParameters circuitParameters = new CElementParameters(circuit))
            {
                circuitParameters.tryGetValue(CSharedParamId.Weight_per_unit_length_Cable_Manual, ref unitWeight);
                circuitParameters.tryGetValue(CSharedParamId.Width_Of_A_Cable_Manual, ref width);
                circuitParameters.tryGetValue(CSharedParamId.Height_Of_A_Cable_Manual, ref height);

                // Manual data is used only when a weight and at least one cross dimension are
                // non-zero. Example: weight 0.5 with width 0 and height 10 qualifies, but weight 0
                // with width 12 falls through to the wire type.
                if(unitWeight != 0 && (width != 0 || height != 0))
                {
                    cableName = getTemporaryCableName(circuitWireType.Name, unitWeight, width, height);
                    return true;
                }

                // Fallback path: the wire type's weight and size parameters are read and the plain
                // wire type name becomes the cable name.
                using (CElementParameters wireTypeParameters = new CElementParameters(circuitWireType))
                {
                    wireTypeParameters.tryGetValue(CSharedParamId.Weight_per_unit_length, ref unitWeight);
                    wireTypeParameters.tryGetValue(CSharedParamId.CABLE_SIZE_WIDTH, ref width);
                    wireTypeParameters.tryGetValue(CSharedParamId.CABLE_SIZE_HEIGHT, ref height);
                    cableName = circuitWireType.Name;
                    return true;
                }
            }
        }

        /// <summary>
        /// Builds "&lt;wire type&gt;-M:&lt;kg/m&gt;-W:&lt;mm&gt;-H:&lt;mm&gt;" from internal-unit
        /// values, giving each manual variant its own name. Returns null for a null or empty wire
        /// type name.
        /// </summary>
        public static string getTemporaryCableName(string wireTypeName, double weight, double width, double height)
        {
            string tempCableName = null;
            tempCableName = String.Empty;

            if (string.IsNullOrEmpty(wireTypeName))
                return null;

            // Temporary cable name is calculated in milimeters and kilograms to reduce rounding errors
            double weightInKG = UnitUtils.ConvertFromInternalUnits(weight, UnitTypeId.KilogramsPerMeter);
            double widthInMM = UnitUtils.ConvertFromInternalUnits(width, UnitTypeId.Millimeters);
            double heightInMM = UnitUtils.ConvertFromInternalUnits(height, UnitTypeId.Millimeters);

            // Rounding to three decimals lets nearly equal values share a name. For example, a
            // width of 12.3456 mm becomes 12.346, so 12.3456 and 12.3459 produce the same text.
            double height4Digis = Math.Round(heightInMM, 3);
            double width4Digis = Math.Round(widthInMM, 3);
            double weight4Digis = Math.Round(weightInKG, 3);

            tempCableName = wireTypeName + "-M:" + weight4Digis.ToString() + "-W:" + width4Digis.ToString() + "-H:" + height4Digis.ToString();
            
            return tempCableName;
        }

        /// <summary>
        /// Binds the three manual cable parameters read first by getCableData to the
        /// OST_ElectricalCircuit category of the given document.
        /// </summary>
        public static void addParameterBindings(Document doc)
        {
            CSharedParamDef paramDef = null;
            paramDef = GalbeFenModule.paramDefinitions.definition(CSharedParamId.Weight_per_unit_length_Cable_Manual);
            paramDef.bindToCategory(doc, BuiltInCategory.OST_ElectricalCircuit);
            paramDef = GalbeFenModule.paramDefinitions.definition(CSharedParamId.Width_Of_A_Cable_Manual);
            paramDef.bindToCategory(doc, BuiltInCategory.OST_ElectricalCircuit);
            paramDef = GalbeFenModule.paramDefinitions.definition(CSharedParamId.Height_Of_A_Cable_Manual);
            paramDef.bindToCategory(doc, BuiltInCategory.OST_ElectricalCircuit);
        }

        /// <summary>
        /// Returns true when the circuit id is newly added, and false when the circuit was already
        /// registered on this part.
        /// </summary>
        public bool addCircuit(ElectricalSystem circuit)
        {
            if (!m_circuits.Contains(circuit.Id))
            {
                m_circuits.Add(circuit.Id);
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }
    }
}
