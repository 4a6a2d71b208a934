/*
 * Connects a Revit piping model to a native pipe calculation network reached through mrvModule. It
 * checks that elements use consistent piping systems, classifies the network, adds products by
 * part class and writes native results back to elements. fetchPipingSystems fills m_pipingSystems
 * and then calls solveNetWorkType, which reads that list to set the sprinkler and heating flags.
 * m_mrvNetwork and the option pointers are shared by the add, result and display methods, which
 * walk native parts with pwp_first and pwp_next. showNetworkResults opens a transaction group that
 * is closed with pwpn_detach, either on its normal path or through endNetworkResultsDisplay on
 * early exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Welvidor;
using Welvidor.RevitAPI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.ApplicationServices;
using System.Reflection;
using Welvidor.RevitAPI.Common;
using System.ComponentModel.DataAnnotations;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitCommonUtils;

using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Communication;

using partClassId = global::CQpd.partClassId;
using qSystemTypeId = global::CQpd.systemTypeId;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkNew : CRevPartWorkNew, IRevProgressible, IRevCalculationNetworkPartProperties
    {
        #region member variables

        /// <summary>
        /// Piping system types found on the network's connectors. It stays null until
        /// fetchPipingSystems or initNonCalculationNetwork replaces it with a new list, and
        /// solveNetWorkType returns false while it is still null.
        /// </summary>
        protected List<PipingSystemType> m_pipingSystems;
        /// <summary>
        /// Classification filter read by isValidSystem. An empty list lets every classification
        /// through, so filtering starts only once addValidSystem or setValidSystems adds an entry.
        /// </summary>
        protected readonly List<MEPSystemClassification> m_validSystems = new List<MEPSystemClassification>();

        // Designates that network is gas network
        protected bool m_isGasNetwork;

        // Designates that network is heating network (supply warmer than return)
        protected bool m_isHeatingNetwork = true;

        // Designates that network is sprinkler network
        protected bool m_isSprinklerNetwork;

        // Pointer to native calculation network
        protected unsafe CMrvPwpNetwork* m_mrvNetwork;

        // Piping system available in sizing/calculation network
        private int m_systemType;

        // Options for HW balancing
        private unsafe CMrvWaterBalancingOptions* m_waterBalancingOpts;

        // Options for HW circuit balancing
        private unsafe CMrvPipeBalancingOptions* m_balancingOpts;

        // Options for water sizing
        private unsafe CMrvWaterSizingOptions* m_waterSizingOptions;

        // Options for pipe sizing
        private unsafe CMrvPipeSizingOptions* m_pipeSizingOptions;

        // Options for sprinkler pipe sizing
        private unsafe CMrvSprinklerCalculationOptions* m_sprinklerCalculationOptions;

        // Balancing method options
        private unsafe CMrvBalancingMethod* m_heatBalancingMethod;

        // Domestic water fixture group type numbers
        private Dictionary<int, DomesticWaterDeviceGroups> m_domesticWaterGroups = null;

        // Ambient temperature spaces
        private Dictionary<int, List<Element>> m_ambientTemperatureSpaces;

        // Pipes that are at the end of the main pipe (they have exactly one end connected)
        private HashSet<ObjectId> m_rootPipes = new HashSet<ObjectId>();


        // Sprinkler design areas
        private unsafe CMrvDesignAreaArray* m_designAreas;

        // Insulations
        private Dictionary<string, ElementId> m_insulationTypes = null;

        // Deviating flag of a calculation part
        private const uint FLAG_UPW_DEVIATING = 0x20000;

        // Revit parameters read by the network checks
        private const BuiltInParameter MechanicalEquipmentSetParam = (BuiltInParameter)(-1153112);
        /// <summary>
        /// Read from the supply and return piping system types in solveNetWorkType; comparing the
        /// two values decides m_isHeatingNetwork.
        /// </summary>
        private const BuiltInParameter FluidTemperatureParam = (BuiltInParameter)(-1140217);

        // Revit part types of fittings
        private const PartType SkewPartType = (PartType)29;
        /// <summary>
        /// Used with PartType.TapAdjustable by isThreeWayValveNearby to find fittings behind which
        /// a three-way valve may sit one step further away.
        /// </summary>
        private const PartType ValveConnectorPartType = (PartType)32;

        #endregion

        #region events

        /// <summary>
        /// Raised while sprinkler results are applied: started once, stepped once per native part
        /// and ended once, all with the same CRevProgressEventArgs instance.
        /// </summary>
        public virtual event EventHandler<CRevProgressEventArgs> progressStepped;
        public virtual event EventHandler<CRevProgressEventArgs> progressEnded;
        public virtual event EventHandler<CRevProgressEventArgs> progressStarted;
        public virtual event EventHandler<CRevProgressEventArgs> progressReset;

        /// <summary>
        /// Copying the delegate into a local before the null check means a subscriber that detaches
        /// between the check and the call cannot cause a null invocation. The three raisers below
        /// use the same pattern.
        /// </summary>
        protected virtual void raise_progressStepped(object sender, CRevProgressEventArgs args)
        {
            EventHandler<CRevProgressEventArgs> handler = progressStepped;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected virtual void raise_progressEnded(object sender, CRevProgressEventArgs args)
        {
            EventHandler<CRevProgressEventArgs> handler = progressEnded;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected virtual void raise_progressStarted(object sender, CRevProgressEventArgs args)
        {
            EventHandler<CRevProgressEventArgs> handler = progressStarted;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected virtual void raise_progressReset(object sender, CRevProgressEventArgs args)
        {
            EventHandler<CRevProgressEventArgs> handler = progressReset;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Sets every option pointer to null and every calculation switch to its neutral value,
        /// except that m_isHeatingNetwork and ignorePumpAtBalancing start as true. The native
        /// network and the options are attached later through the properties and the creation
        /// methods.
        /// </summary>
        public unsafe CRevPipeWorkNew( Document activeDocument, CRevNetworkNew obj )
        : base( activeDocument, obj )
        {
            m_pipingSystems = null;
            m_mrvNetwork = null;
            m_systemType = 0;
            m_networkState = NetworkStatesNew.NetworkOk;
            m_isHeatingNetwork = true;
            m_isSprinklerNetwork = false;
            m_isGasNetwork = false;
            m_waterSizingOptions = null;
            m_pipeSizingOptions = null;
            m_waterBalancingOpts = null;
            m_balancingOpts = null;
            m_heatBalancingMethod = null;
            pumpPressure_pa = 0.0f;
            cwSizingMethodId = 0;
            sizingMethodId = 0;
            hwSizingMethodId = 0;
            minDpRadiatorValve_pa = 0.0f;
            minDpZoneValve_pa = 0.0f;
            ignorePumpAtBalancing = true;
            sewerApplianceUsageId = 0;
            isSprinklerSizing = false;
            isHydronicSizing = false;
            m_pressureDropOptions = null;
            isSprinklerSizingOrCalc = false;
            m_rootPipes = new HashSet<ObjectId>();
            calcThisProjectOnly = false;
            m_ambientTemperatureSpaces = null;
            isSewerFlowCalc = false;
            m_designAreas = null;
            m_insulationTypes = null;
        }
        
        #endregion

        #region properties

        public int cwSizingMethodId { get; set; }
        public int hwSizingMethodId { get; set; }

        public float minDpRadiatorValve_pa { get; set; }
        public float minDpZoneValve_pa { get; set; }
        public float pumpPressure_pa { get; set; }

        public bool ignorePumpAtBalancing { get; set; }
        public bool circIgnorePumpAtBalancing { get; set; }

        public int sewerApplianceUsageId { get; set; }

        public bool isSprinklerSizing { get; set; }
        public bool isHydronicSizing { get; set; }

        public bool isSprinklerSizingOrCalc { get; set; }

        public bool isSewerFlowCalc { get; set; }


        /// <summary>
        /// The option properties just store the native pointer they receive. A null pointer has
        /// meaning: setAdjustmentPoint does nothing without balancing options, and
        /// setIndexRouteParameter picks its flags by whether water balancing options exist.
        /// </summary>
        public unsafe CMrvWaterSizingOptions* waterSizingOptions
        {
            get { return m_waterSizingOptions; }
            set { m_waterSizingOptions = value; }
        }

        public unsafe CMrvWaterBalancingOptions* waterBalancingOptions
        {
            get { return m_waterBalancingOpts; }
            set { m_waterBalancingOpts = value; }
        }

        public unsafe CMrvPipeBalancingOptions* balancingOptions
        {
            get { return m_balancingOpts; }
            set { m_balancingOpts = value; }
        }

        public unsafe CMrvPipeSizingOptions* pipeSizingOptions
        {
            get { return m_pipeSizingOptions; }
            set { m_pipeSizingOptions = value; }
        }

        /// <summary>
        /// Shares m_pipeSizingOptions with pipeSizingOptions, so assigning either property replaces
        /// the options seen through both.
        /// </summary>
        public unsafe CMrvPipeSizingOptions* sprinklerPipeSizingOptions
        {
            get { return m_pipeSizingOptions; }
            set { m_pipeSizingOptions = value; }
        }

        public unsafe CMrvSprinklerCalculationOptions* sprinklerCalculationOptions
        {
            get { return m_sprinklerCalculationOptions; }
            set { m_sprinklerCalculationOptions = value; }
        }

        public unsafe CMrvPressureDropOptions* pressureDropOptions
        {
            get { return m_pressureDropOptions; }
            set { m_pressureDropOptions = value; }
        }

        public CRevOperationResult sizingResult { get; set; }

        #endregion

        #region public functions

        /// <summary>
        /// Returns the native network pointer as stored. It stays null until the network has been
        /// created, so callers check it before passing it to mrvModule.
        /// </summary>
        public unsafe CMrvPwpNetwork* calculationNetwork()
        {
            return m_mrvNetwork;
        }

        // Function overrides
        public override NetworkStatesNew createCalculationNetwork()
        {
            return createPipeCalculationNetwork();
        }

        /// <summary>
        /// Rebuilds m_pipingSystems from every piping connector in the network. It throws
        /// ERevFaultyElementException for an element with no usable system, for mismatched
        /// neighbour systems, for hydraulic separations and for mechanical equipment sets. A
        /// connector counts only when it has a system and a neighbour with a system, and that
        /// neighbour is inside the network or the element is a counterflange or expansion slip
        /// joint. When every element passes, solveNetWorkType runs on the collected list and its
        /// result is ignored, so the method either returns true or throws.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool fetchPipingSystems()
        {
            List<CRevDetailedElement> thrVlves = null;

            m_pipingSystems = new List<PipingSystemType>();

            // No need to check for systems when only one element is calculated
            if (!isWholeCalcNetwork)
            {
                // For a single-element calculation the list stays empty and solveNetWorkType is
                // not called, so the sprinkler and heating flags keep whatever values they already
                // had.
                return true;
            }

            CRevElement elem = null;

            // Normal system fetch
            thrVlves = elementsByPartClass(BuiltInCategory.OST_PipeAccessory, partClassId.PC_THREEWAYVALVE);
            // Three-way valves are validated before the element loop; checkThreeWayValves throws
            // on the first valve whose branches are not pipes in exactly two classifications. The
            // same list later decides whether a system change between neighbours is tolerated.
            if (thrVlves != null && thrVlves.Count > 0)
            {
                checkThreeWayValves(thrVlves);
            }

            // Collect all systems which are used in model
            foreach (CRevDetailedElement revElem in revElements)
            {
                elem = revElem;

                // Check each element connectors to ensure
                // that elements use equal systems
                bool legalSysType = false;
                // Set when this element's system type differs from a neighbour's and no three-way
                // valve excuses it. It is acted on only after all of the element's connectors have
                // been scanned.
                bool diffNonEqualSystem = false;

                foreach (CRevConnector connect in elem.endConnectors.connectorsByDomain(Domain.DomainPiping))
                {
                    // See if connector is connected to other ends
                    // First check if connector has a system, otherwise
                    // it is irrelevant
                    MEPSystem genSys = connect.connector.MEPSystem;
                    if (genSys == null)
                    {
                        continue;
                    }

                    // Connector must also have neighbour
                    CRevConnector neigh = connect.neighbour();
                    if (neigh == null)
                    {
                        continue;
                    }

                    // A neighbour outside this network is ignored, except for counterflanges and
                    // expansion slip joints, whose system is still compared with the outside
                    // neighbour.
                    if (!containsElement(neigh.owner) && elem.PartTypeQpd != (int)partClassId.PC_COUNTERFLANGE && elem.PartTypeQpd != (int)partClassId.PC_EXPSLIPJOINT)
                    {
                        continue;
                    }

                    // Ensure that neighbour has a system
                    MEPSystem neighSys = neigh.connector.MEPSystem;
                    if (neighSys == null)
                    {
                        continue;
                    }

                    PipingSystemType elemSysType = null;
                    PipingSystemType neighSysType = null;

                    // When a type element is not a PipingSystemType, the cast throws and the
                    // exception is swallowed here; execution continues below and marks the element
                    // legal. If the element's own cast failed, elemSysType is null and nothing is
                    // added. If only the neighbour's cast failed, the element's type is added
                    // without the isValidSystem check.
                    try
                    {
                        // Cast to generic systems to piping systems
                        elemSysType = (PipingSystemType)elem.OwnerDocument.GetElement(genSys.GetTypeId());
                        neighSysType = (PipingSystemType)elem.OwnerDocument.GetElement(neighSys.GetTypeId());

                        // Then check that these are piping systems
                        if (!isValidSystem(elemSysType.SystemClassification))
                        {
                            // A connector on a classification outside m_validSystems leaves the
                            // element unmarked; if none of its connectors qualify, the element is
                            // rejected below.
                            continue;
                        }

                        // Check whether neighbour uses a different system
                        if (elemSysType.Id != neighSysType.Id)
                        {
                            // With three-way valves present, a system change is tolerated when
                            // either side is a three-way valve or has one next to it, directly or
                            // behind a tap or valve-connector fitting. Without any three-way
                            // valves, every change is flagged.
                            if (thrVlves != null && thrVlves.Count > 0)
                            {
                                using (CRevElement revElement = new CRevElement(connect.owner))
                                using (CRevElement neighRevElement = new CRevElement(neigh.owner))
                                {
                                    if (revElement.PartTypeQpd != (int)partClassId.PC_THREEWAYVALVE
                                        && neighRevElement.PartTypeQpd != (int)partClassId.PC_THREEWAYVALVE
                                        && !isThreeWayValveNearby(revElement) && !isThreeWayValveNearby(neighRevElement))
                                    {
                                        diffNonEqualSystem = true;
                                    }
                                }
                            }
                            else
                            {
                                diffNonEqualSystem = true;
                            }
                        }
                    }
                    catch (InvalidCastException)
                    {
                        // Invalid cast => Piping system has not been handled, continue normally
                    }

                    // Then this element has a legal system type
                    legalSysType = true;

                    // See if system should be calculated
                    bool sysTypeAlr = elemSysType == null || hasSystemType(elemSysType);

                    // Add new system
                    if (!sysTypeAlr)
                    {
                        // hasSystemType compares the id and applies hasSameDocId, so each type is
                        // added once however many connectors use it.
                        m_pipingSystems.Add(elemSysType);
                    }
                }


                // Reached when no piping connector passed all checks, including elements whose
                // piping connectors lack a system or a connected neighbour. The whole fetch stops
                // at the first such element.
                if (!legalSysType)
                {
                    // Handle situation where system did not pile up straight
                    string desc = CRevString.localStr(22586, "Part with illegal system type. Click \"OK\" to see illegal part");
                    desc += " " + CRevString.localStr(22282, "Element id") + ": " + elem.Id64.ToString();
                    // The document title is appended only when documentRange spans two or more
                    // documents, so the id can be found in the right file. Every fault message in
                    // this class follows this rule.
                    desc += documentRange.Size < 2 ? "" : " (" + elem.OwnerDocument.Title + ")";
                    throw new ERevFaultyElementException(elem, desc);
                }

                if (elem.isCurve() || elem.isFitting() || elem.isAccessory())
                {
                    // System mismatches abort only for curves, fittings and accessories, and only
                    // outside sprinkler and sewer flow calculations; equipment and fixtures
                    // sitting between two systems pass.
                    if (diffNonEqualSystem && !isSprinklerSizingOrCalc && !isSewerFlowCalc)
                    {
                        // Elements use different systems, which is not
                        // acceptable. This usually happens in
                        // hydraulic separation cases
                        foreach (var e in revElements)
                        {
                            if (e.isHydraulicLoopBoundary())
                            {
                                string message = CRevString.localStr(22651, "Networks with hydraulic separations are not supported.");
                                message += " " + CRevString.localStr(22282, "Element id") + ": " + e.Id64.ToString();
                                message += documentRange.Size < 2 ? "" : " (" + e.OwnerDocument.Title + ")";
                                throw new ERevFaultyElementException(e, message);
                            }
                        }
                        string desc = CRevString.localStr(22628, "System inconsistency found. Please, check the systems of the network.");
                        desc += " " + CRevString.localStr(22282, "Element id") + ": " + elem.Id64.ToString();
                        desc += documentRange.Size < 2 ? "" : " (" + elem.OwnerDocument.Title + ")";
                        throw new ERevFaultyElementException(elem, desc);
                    }
                }

                // Mechanical Equipment Sets are not supported
                if (elem.category64 == (long)BuiltInCategory.OST_MechanicalEquipment)
                {
                    // An equipment instance is rejected when MechanicalEquipmentSetParam holds a
                    // real element id; a missing parameter, a null id or InvalidElementId lets it
                    // through.
                    ElementId id = null;

                    if (elem.Parameters.tryGetValue(MechanicalEquipmentSetParam, ref id)
                        && id != null
                        && id != ElementId.InvalidElementId)
                    {
                        string desc = CRevString.localStr(22629, "Mechanical equipment sets are not supported.");
                        desc += " " + CRevString.localStr(22282, "Element id") + ": " + elem.Id64.ToString();
                        desc += documentRange.Size < 2 ? "" : " (" + elem.OwnerDocument.Title + ")";
                        throw new ERevFaultyElementException(elem, desc);
                    }
                }
            }

            // Now that systems are fetched, contruct network type
            solveNetWorkType();

            // All done
            return true;
        }

        /// <summary>
        /// Looks up the product through getProduct and succeeds only when it is a
        /// CRevPipeComponent. When a product of another type is found, product is set to null, and
        /// element keeps whatever getProduct put there. getWaterPoint and getRadiator below work
        /// the same way for their types.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool getPipeComponent(ObjectId objId, ref CRevProductElement element, ref CRevPipeComponent product)
        {
            CRevProduct prod = null;
            // Search products
            if (getProduct(objId, ref element, ref prod))
            {
                product = prod as CRevPipeComponent;
                if (product != null)
                {
                    return true;
                }
            }
            return false;
        }

        // Gets water point
        [return: MarshalAs(UnmanagedType.U1)]
        public bool getWaterPoint(ObjectId objId, ref CRevProductElement element, ref CRevWaterPoint product)
        {
            CRevProduct prod = null;
            // Search products
            if (getProduct(objId, ref element, ref prod))
            {
                product = prod as CRevWaterPoint;
                if (product != null)
                {
                    return true;
                }
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getRadiator(ObjectId objId, ref CRevProductElement element, ref CRevRadiator product)
        {
            CRevProduct prod = null;
            // Search products
            if (getProduct(objId, ref element, ref prod))
            {
                product = prod as CRevRadiator;
                if (product != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the distinct PipingSystem instances reachable from the network's piping
        /// connectors, keyed by document-scope ObjectId so each system appears once even when many
        /// connectors share it. Connectors without a system, with a non-piping system, or with a
        /// classification rejected by isValidSystem are skipped. Unlike fetchPipingSystems, this
        /// returns system instances, not system types.
        /// </summary>
        public List<PipingSystem> pipingSystems()
        {
            Dictionary<ObjectId, PipingSystem> sysDic = new Dictionary<ObjectId, PipingSystem>();
            foreach (CRevDetailedElement revElem in revElements)
            {
                foreach (CRevConnector connector in revElem.endConnectors)
                {
                    if (connector.connector.Domain != Domain.DomainPiping)
                    {
                        continue;
                    }
                    MEPSystem system = connector.connector.MEPSystem;
                    if (system == null)
                    {
                        continue;
                    }
                    var pipingSystem = system as PipingSystem;
                    if (pipingSystem == null)
                    {
                        continue;
                    }
                    if (!isValidSystem((MEPSystemClassification)connector.systemClassification()))
                    {
                        continue;
                    }
                    ObjectId objId = system.GetObjectId(ObjectIdScope.Document);
                    if (!sysDic.ContainsKey(objId))
                    {
                        sysDic.Add(objId, pipingSystem);
                    }
                }
            }
            var s = new List<PipingSystem>(sysDic.Values);
            // GC.KeepAlive(this) keeps the object reachable until this point, so a finalizer
            // cannot run before the method has finished with its fields. The calls spread through
            // the class serve the same purpose.
            GC.KeepAlive(this);
            return s;
        }

        /// <summary>
        /// Linear scan of m_pipingSystems that skips null entries. An equal id alone is not enough,
        /// because hasSameDocId must also accept the pair.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasSystemType(PipingSystemType sysType)
        {
            ElementId elemId = sysType.Id;

            for (int p = 0; p < m_pipingSystems.Count; ++p)
            {
                if (m_pipingSystems[p] == null)
                {
                    continue;
                }
                PipingSystemType found = m_pipingSystems[p];
                if (found.Id == elemId && hasSameDocId(sysType, found))
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any piping system of the network names base equipment that is itself one of
        /// the network's elements; base equipment outside the network does not count.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasBaseEquipment()
        {
            foreach (PipingSystem pipingSystem in pipingSystems())
            {
                if (pipingSystem.BaseEquipment != null)
                {
                    if (containsElement(pipingSystem.BaseEquipment))
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks every native part in order, maps its element id to an element of doc through
        /// m_elemIdManager, writes sprinkler parameters and steps progress once per part. Design
        /// areas stored by setSprinklerDesignAreas are written afterwards. The return value is true
        /// when at least one part carries the deviating flag, so false means no deviations, not
        /// failure.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setSprinklerCalculationResults( Autodesk.Revit.DB.Document doc, CRevProgressEventArgs progressArgs)
        {
            CMrvPwp* netPart = mrvModule.pwp_first(m_mrvNetwork);

            CRevDetailedElement element = null;
            List<CRevDetailedElement> deviations = new List<CRevDetailedElement>();

            // Loop through calc results
            while (netPart != null)
            {
                element = m_elemIdManager.Element(mrvModule.xwp_element_id((CMrvXwp*)netPart), doc);
                // The upw flags are a bit field; a non-zero AND with FLAG_UPW_DEVIATING marks the
                // part as deviating, whatever the other bits hold.
                if ((mrvModule.xwp_upw_flags((CMrvXwp*)netPart) & FLAG_UPW_DEVIATING) != 0)
                {
                    deviations.Add(element);
                }

                setSprinklerCalculationParameters(element, netPart);

                netPart = mrvModule.pwp_next(netPart);

                // Progress is read, incremented and written back on the shared args object, so the
                // count keeps growing across calls that reuse the same args.
                int progress = progressArgs.progress;
                progress++;
                progressArgs.progress = progress;
                raise_progressStepped(this, progressArgs);
            }

            // Design areas are written after all parts, and only when a design-area array has been
            // stored.
            if (m_designAreas != null)
            {
                setSprinklerCalculationResultsForDesignAreas(doc, m_designAreas);
            }

            GC.KeepAlive(this);
            return deviations.Count > 0 ? true : false;
        }

        /// <summary>
        /// Stores the design areas first so the per-document pass writes them, then wraps that pass
        /// in progress start and end events, with maxCount set to the network's element count. The
        /// per-document overload is handed to documentRange.ExecuteUntil with the sprinkler
        /// message, and its result is returned unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setSprinklerCalculationResults(CMrvDesignAreaArray* designAreas)
        {
            setSprinklerDesignAreas(designAreas);

            CRevProgressEventArgs progressArea = new CRevProgressEventArgs();
            progressArea.maxCount = elements.Count;
            progressArea.message = CRevString.localStr(48188, "Applying the results");
            raise_progressStarted(this, progressArea);
            string message = CRevString.localStr(48182, "Sprinkler calculation");

            Func<Autodesk.Revit.DB.Document, CRevProgressEventArgs, bool> setSprinklerCalculationResultsFunction = setSprinklerCalculationResults;

            bool succeed = documentRange.ExecuteUntil(setSprinklerCalculationResultsFunction, progressArea, message);

            raise_progressEnded(this, progressArea);
            return succeed;
        }

        public unsafe void setSprinklerDesignAreas(CMrvDesignAreaArray* designAreas)
        {
            // Keeps only the pointer; the design-area array is read later by
            // setSprinklerCalculationResults.
            m_designAreas = designAreas;
        }

        public unsafe void setPipingOrSprinklerCalcParameters( CRevDetailedElement elem, CMrvPwp* pwp )
        {
            // Sprinkler calculation parameters are written only for a sprinkler calculation that
            // is not sizing; sprinkler sizing and every non-sprinkler run use setPipingParameters.
            // Example: isSprinklerSizingOrCalc true with isSprinklerSizing false takes the
            // sprinkler branch, while both true takes the piping branch.
            if (isSprinklerSizingOrCalc && !isSprinklerSizing)
            {
                setSprinklerCalculationParameters(elem, pwp);
            }
            else
            {
                setPipingParameters(elem, pwp);
            }
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool showFatalErrors()
        {
            // Shows the native fatal-error dialog, parented to the add-in window, only when the
            // network reports fatal errors, and returns whether it did so.
            if (mrvModule.pwpn_have_fatal_error((CMrvXwpNetwork*)m_mrvNetwork))
            {
                IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                mrvModule.pwpn_show_fatal_errors((CMrvXwpNetwork*)m_mrvNetwork, (HWND__*)windowHandle.ToPointer());
                
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Stores the result options, zooms to any selection, opens the "Higlight colors"
        /// transaction group, applies highlights, then shows the native dialog matching resultType,
        /// or the errors and warnings only. Afterwards it monitors the report window, detaches the
        /// native network, ends the transaction groups and selects the first element highlighted in
        /// the report window. A false from any native dialog ends the display early through
        /// endNetworkResultsDisplay.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool showNetworkResults( UIApplication uiApp, int resultType, [MarshalAs(UnmanagedType.U1)] bool hlightIndexRoute, [MarshalAs(UnmanagedType.U1)] bool warningsOnly)
        {
            // Set global options
            CRevNetworkResultOptions ropts = new CRevNetworkResultOptions(hlightIndexRoute,
                                                                          resultType);
            m_resultOptions = ropts;

            // Zoom views to selected elements if any
            UIDocument document = uiApp.ActiveUIDocument;
            ElementSet selSet = document.Selection.SelectionElementSet(document.Document);
            if (selSet.Size > 0)
            {
                // A failed zoom returns false before the transaction group is opened, so nothing
                // needs to be ended on this path.
                try
                {
                    CRevZoomManager.showElements(document, selSet, false);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    // Zoom failed, not a problem
                    GC.KeepAlive(this);
                    return false;
                }
            }

            // Store view specific param values
            // The document range needs to be updated when the active document changes
            m_trGroup = new MultiTransactionGroup(documentRange, "Higlight colors");
            // Every return after this point goes through endNetworkResultsDisplay or through the
            // detach and endTransactionGroups below, both of which close this group.
            m_trGroup.Start();

            // ElementId color highlight
            if (resultType == (int)mrvNetworkResultType.NET_RESULT_HYDRAULIC
                || resultType == (int)mrvNetworkResultType.NET_RESULT_THERMAL
                || resultType == (int)mrvNetworkResultType.NET_RESULT_DRAINAGE
                || m_isGasNetwork)
            {
                // Highlights are applied for hydraulic, thermal and drainage results and for any
                // gas network. applyElementHighlights colors the index route only for hydraulic,
                // drainage or gas, so thermal results get deviation coloring alone.
                applyElementHighlights();
            }

            // Default network show
            if ( warningsOnly == true )
            {
                 IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                 // With warningsOnly set, no result dialog is shown. A false from the
                 // error-and-warning dialog reverts and returns false; otherwise processing
                 // continues to the report window.
                 if (!mrvModule.pwpn_show_errors_and_warnings((HWND__*)windowHandle.ToPointer(), m_mrvNetwork, true, true))
                {
                    GC.KeepAlive(this);
                    return endNetworkResultsDisplay();
                }
            }
            else
            {
                switch ((mrvNetworkResultType)resultType)
                {
                // Index results depend on m_systemType: 0 uses pwpn_show_results_index, 1
                // pwpn_show_results_domhw, 5 pwpn_show_results_hpd and 6 pwpn_show_results_gas.
                // Any other system type shows no dialog and goes on to the report window.
                case mrvNetworkResultType.NET_RESULT_INDEX:
                    if (m_systemType == 0)
                    {
                        IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!mrvModule.pwpn_show_results_index((HWND__*)windowHandle.ToPointer(), m_mrvNetwork, true))
                        {
                            return endNetworkResultsDisplay();
                        }
                    }
                    else if (m_systemType == 1)
                    {
                        IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!mrvModule.pwpn_show_results_domhw((HWND__*)windowHandle.ToPointer(), m_mrvNetwork, true))
                        {
                            return endNetworkResultsDisplay();
                        }
                    }
                    else if (m_systemType == 5)
                    {
                        IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!mrvModule.pwpn_show_results_hpd((HWND__*)windowHandle.ToPointer(), m_mrvNetwork, true))
                        {
                            return endNetworkResultsDisplay();
                        }
                    }
                    else if (m_systemType == 6)
                    {
                        IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!mrvModule.pwpn_show_results_gas((HWND__*)windowHandle.ToPointer(), m_mrvNetwork, true))
                        {
                            return endNetworkResultsDisplay();
                        }
                    }
                    break;
                // Hydraulic results use pwpn_show_results_hydraulic for system type 0 and
                // pwpn_show_results_domcw for 1; other system types show nothing here.
                case mrvNetworkResultType.NET_RESULT_HYDRAULIC:
                    if (m_systemType == 0)
                    {
                        IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!mrvModule.pwpn_show_results_hydraulic((HWND__*)windowHandle.ToPointer(), m_mrvNetwork, true))
                        {
                            return endNetworkResultsDisplay();
                        }
                    }
                    else if (m_systemType == 1)
                    {
                        IntPtr windowHandle = GalbeFenModule.activeAddIn.WindowHandle;
                        if (!mrvModule.pwpn_show_results_domcw((HWND__*)windowHandle.ToPointer(), m_mrvNetwork, true))
                        {
                            return endNetworkResultsDisplay();
                        }
                    }
                    break;
                case mrvNetworkResultType.NET_RESULT_SPRINKLER:
                    IntPtr windowHandle1 = GalbeFenModule.activeAddIn.WindowHandle;
                    if (!mrvModule.pwpn_show_results_sprinkler((HWND__*)windowHandle1.ToPointer(), m_mrvNetwork, true))
                    {
                        return endNetworkResultsDisplay();
                    }
                    break;
                // Drainage results reuse the hydraulic result dialog.
                case mrvNetworkResultType.NET_RESULT_DRAINAGE:
                    IntPtr windowHandle2 = GalbeFenModule.activeAddIn.WindowHandle;
                    if (!mrvModule.pwpn_show_results_hydraulic((HWND__*)windowHandle2.ToPointer(), m_mrvNetwork, true))
                    {
                        return endNetworkResultsDisplay();
                    }
                    break;
                // Gas supply results go through pwpn_show_sizing_results, which receives the
                // sprinkler calculation options pointer and two null arguments.
                case mrvNetworkResultType.NET_RESULT_GASSUPPLY:
                    IntPtr windowHandle3 = GalbeFenModule.activeAddIn.WindowHandle;
                    if (!mrvModule.pwpn_show_sizing_results(m_mrvNetwork, (HWND__*)windowHandle3.ToPointer(), m_sprinklerCalculationOptions, null, null))
                    {
                        return endNetworkResultsDisplay();
                    }
                    break;
                default:
                    break;
                }
            }

            // Create report window manager
            CRevReportWindowManager manager = new CRevReportWindowManager(uiApp);
            // The manager gets the same element-id mapping used for results, so the ids it reports
            // resolve the same way as in applyElementHighlights.
            manager.elementMapper = m_elemIdManager;
            manager.projectChanging += new EventHandler<Document>(projectChangingByReportWindow);
            manager.projectChanged += new EventHandler(projectChangedByReportWindow);

            // Report window open starts new transaction
            bool reportWindowOpen = manager.startReportWindowMonitoring(this);

            // Revert changes
            mrvModule.pwpn_detach();
            endTransactionGroups();

            // Select element reported from report window
            document = uiApp.ActiveUIDocument;
            // The active UI document is read again above because the report window can switch
            // projects while it is open. The first highlighted id is selected through a task
            // queued on the add-in's task manager rather than directly, and the current selection
            // is then cleared.
            if (manager.lastHighlightedElementIds != null && manager.lastHighlightedElementIds.Count > 0)
            {
                var task = new GenericTask<ElementId>(manager.lastHighlightedElementIds[0],
                     (uid, eid) => showElement(uid, eid));
                GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            }
            document.Selection.ClearSelection();

            if (reportWindowOpen)
            {
                GC.KeepAlive(this);
                return true;
            }
            // With the report window closed, the result mirrors warningsOnly: true after a
            // warnings-only display, false after a result display.
            return warningsOnly == true ? true : false;
        }

        // Set valid systems
        public void addValidSystem(MEPSystemClassification systemClass)
        {
            m_validSystems.Add(systemClass);
            GC.KeepAlive(this);
        }
        public void clearValidSystems()
        {
            m_validSystems.Clear();
            GC.KeepAlive(this);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isValidSystem(MEPSystemClassification systemClass)
        {
            // Example: with an empty list, any classification returns true; after setValidSystems
            // with SupplyHydronic and ReturnHydronic, DomesticColdWater returns false.
            bool result = m_validSystems.Count == 0 || m_validSystems.Contains(systemClass);
            GC.KeepAlive(this);
            return result;
        }
        public void setValidSystems(List<MEPSystemClassification> systemClasses)
        {
            // Replaces rather than appends: the old filter is cleared before the new
            // classifications are added, and duplicates in the input are kept.
            clearValidSystems();
            m_validSystems.AddRange(systemClasses);
            GC.KeepAlive(this);
        }
        public List<MEPSystemClassification> validSystems()
        {
            // Returns the live list, so changes made by the caller alter the filter used by
            // isValidSystem.
            return m_validSystems;
        }

        // System type
        public void setSystemType(int systemType)
        {
            // Takes the codes produced by getSystemType: 0 hydronic, 1 domestic water, 4 fire
            // protection, 5 sanitary, 6 other pipe, -1 undetermined. showNetworkResults and
            // initNonCalculationNetwork branch on them.
            m_systemType = systemType;
        }

        // Updates NodeNumber shared parameter to curves of the network. Returns true if succeed, otherwise
        // false.
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool updateNodeNumbers(Autodesk.Revit.DB.Document doc)
        {
            // Passes true as the second argument to the two-argument overload and returns its
            // result.
            bool isNetworkChanged = updateNodeNumbers( doc, true );

            return isNetworkChanged;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public bool updateNodeNumbersAllDocs()
        {
            // Hands the single-document overload to documentRange.Execute and returns Execute's
            // result.
            Func<Autodesk.Revit.DB.Document, bool> updateNodenumbersFunction = updateNodeNumbers;
            bool isSucceed = documentRange.Execute(updateNodenumbersFunction);
            
            GC.KeepAlive(this);
            return isSucceed;
        }

        // Update data of index route parameters
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool updateIndexRouteParam(Autodesk.Revit.DB.Document doc)
        {
            // Not needed for now, but index route values are
            // defiened after all elements are completed later on

            return true;
        }

        // Function overrides
        public override NetworkStatesNew initNonCalculationNetwork(CRevDetailedElement elem)
        {
            // Resets the system type list to empty, and derives the system type from the given
            // element when it is still -1. This method only switches the sprinkler and gas flags
            // on, so an earlier true value survives.
            m_pipingSystems = new List<PipingSystemType>();

            // Example: an element whose first classified connector is DomesticColdWater makes
            // getSystemType return 1, so neither flag is set; an OtherPipe connector gives 6 and
            // sets m_isGasNetwork.
            if (m_systemType == -1)
            {
                int type = getSystemType(elem);
                setSystemType(type);
            }

            // 4 = sprinkler, 6 = gas
            if (m_systemType == 4)
            {
               m_isSprinklerNetwork = true;
            }
            else if (m_systemType == 6)
            {
               m_isGasNetwork = true;
            }


            return base.initNonCalculationNetwork(elem);
        }

        public static int getSystemType(CRevDetailedElement elem)
        {
            // The first connector whose classification is listed decides the result, in connector
            // order; connectors with other classifications are skipped, and -1 is returned when
            // none match. Example: connectors Sanitary then SupplyHydronic give 5.
            foreach (CRevConnector conn in elem.endConnectors)
            {
                int systemClass = conn.systemClassification();
                switch (systemClass)
                {
                    case (int)MEPSystemClassification.FireProtectWet:
                    case (int)MEPSystemClassification.FireProtectDry:
                    case (int)MEPSystemClassification.FireProtectPreaction:
                    case (int)MEPSystemClassification.FireProtectOther:
                        return 4;

                    case (int)MEPSystemClassification.SupplyHydronic:
                    case (int)MEPSystemClassification.ReturnHydronic:
                        return 0;

                    case (int)MEPSystemClassification.DomesticHotWater:
                    case (int)MEPSystemClassification.DomesticColdWater:
                        return 1;

                    case (int)MEPSystemClassification.Sanitary:
                        return 5;

                    case (int)MEPSystemClassification.OtherPipe:
                        return 6;
                }
            }

            return -1;
        }

        // Updates errors and warnings in NetwokError and NetworkWarning shared parameters
        // for the document which is active in uiApp.
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool updateErrorsAndWarnings( [MarshalAs(UnmanagedType.U1)] bool skipVentilSizing )
        {
            // Define a function to carry out the operation.
            Func<Autodesk.Revit.DB.Document, bool> updateErrorsAndWarningsFunction = null;

            // Assign actual task
            updateErrorsAndWarningsFunction = updateErrorsAndWarningsToDoc;

            // Runs updateErrorsAndWarningsToDoc through m_documentRange.Execute with this
            // localized message and returns its result.
            string message = CRevString.localStr(76001, "Errors and Warnings");

            // Perform the operation for the document.
            bool isSucceed = m_documentRange.Execute(updateErrorsAndWarningsFunction, message);
            GC.KeepAlive(this);

            return isSucceed;
        }
        
        #endregion

        #region protected functions

        // System type
        protected static qSystemTypeId qSystemType(MEPSystemClassification systemType)
        {
            // Only FireProtectWet maps to ST_SPRINKLER. The other fire protection classes,
            // Sanitary and every unlisted classification return ST_UNDEFINED, and OtherPipe is
            // treated as gas supply.
            switch (systemType)
            {
                case MEPSystemClassification.SupplyHydronic:
                    return qSystemTypeId.ST_HYDRONIC;

                case MEPSystemClassification.ReturnHydronic:
                    return qSystemTypeId.ST_HYDRONICRETURN;

                case MEPSystemClassification.DomesticHotWater:
                    return qSystemTypeId.ST_DOMESTICHOTWATER;

                case MEPSystemClassification.DomesticColdWater:
                    return qSystemTypeId.ST_DOMESTICCOLDWATER;

                case MEPSystemClassification.OtherPipe:
                    return qSystemTypeId.ST_GASSUPPLY;

                case MEPSystemClassification.FireProtectWet:
                    return qSystemTypeId.ST_SPRINKLER;

            }

            return qSystemTypeId.ST_UNDEFINED;
        }

        // Solve network type, override if needed
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool solveNetWorkType()
        {
            // Any FireProtectWet type marks a sprinkler network and returns at once, leaving
            // m_isHeatingNetwork untouched. Otherwise the supply and return hydronic types come
            // from the first shunt's primary circuit when a shunt exists, else from
            // m_pipingSystems, where the last match of each wins. Their fluid temperatures are
            // compared: supply 70 with return 40 sets heating, supply 7 with return 12 clears it,
            // and equal values also clear it. If either type or temperature is missing, the method
            // returns false and the flag keeps its earlier value.
            if (m_pipingSystems == null)
            {
                return false;
            }

            foreach (PipingSystemType pipingSys in m_pipingSystems)
            {
                if (pipingSys.SystemClassification == MEPSystemClassification.FireProtectWet)
                {
                    m_isSprinklerNetwork = true;
                    GC.KeepAlive(this);
                    return true;
                }
            }

            // Take supply and return systems from the primary circuit of a shunt when one exists
            PipingSystemType suppPipeSys = null;
            PipingSystemType retpPipeSys = null;

            List<CRevDetailedElement> shunts = elementsByPartClass(BuiltInCategory.OST_MechanicalEquipment, partClassId.PC_SHUNT);

            // With a shunt present, only the first shunt's primary circuit decides the network
            // temperatures; m_pipingSystems is not consulted for supply or return in that case.
            if (shunts.Count > 0)
            {
                CRevDetailedElement shunt = shunts[0];
                List<MEPSystemType> shuntSystemTypes = shunt.endConnectors.primaryCircuitConnectors().get_domainSystemTypes(Domain.DomainPiping);

                foreach (MEPSystemType sys in shuntSystemTypes)
                {
                    if (sys.SystemClassification == MEPSystemClassification.SupplyHydronic)
                    {
                        suppPipeSys = sys as PipingSystemType;
                    }
                    else if (sys.SystemClassification == MEPSystemClassification.ReturnHydronic)
                    {
                        retpPipeSys = sys as PipingSystemType;
                    }
                }
            }
            else
            {
                foreach (PipingSystemType pipeSys in m_pipingSystems)
                {
                    if (pipeSys.SystemClassification == MEPSystemClassification.SupplyHydronic)
                    {
                        suppPipeSys = pipeSys;
                    }
                    else if (pipeSys.SystemClassification == MEPSystemClassification.ReturnHydronic)
                    {
                        retpPipeSys = pipeSys;
                    }
                }
            }

            double suppT = 0;
            double retT = 0;
            bool suppTFound = false;
            bool retTFound = false;

            if (suppPipeSys != null)
            {
                using (CElementParameters supParams = new CElementParameters(suppPipeSys))
                {
                    suppTFound = supParams.tryGetValue(FluidTemperatureParam, ref suppT);
                }
            }

            if (retpPipeSys != null)
            {
                using (CElementParameters retParams = new CElementParameters(retpPipeSys))
                {
                    retTFound = retParams.tryGetValue(FluidTemperatureParam, ref retT);
                }
            }

            if (!suppTFound || !retTFound )
            {
                GC.KeepAlive(this);
                return false;
            }

            if (suppT > retT)
            {
                m_isHeatingNetwork = true;
            }
            else
            {
                m_isHeatingNetwork = false;
            }

            return true;
        }

        // Function to add new component
        protected virtual unsafe NetworkStatesNew addComponentToCalc(CRevProductElement element)
        {
            // In sewer networks, any product with exactly one piping connector becomes a sewer
            // point before its part class is considered. An unknown component becomes a multiway
            // fitting with more than two connected piping neighbours, a bend when it is an elbow,
            // cross or skew fitting, and otherwise a connector part. Example: an unknown cross
            // with three connected neighbours becomes PC_MULTIWAYFITTING. Three-way valves are
            // rejected in sewer and sprinkler networks.
            partClassId pcId = (partClassId)element.PartTypeQpd;

            if (mrvModule.pwpn_is_sewer((CMrvXwpNetwork*)m_mrvNetwork)
				&& element.endConnectors.connectorsByDomain(Domain.DomainPiping).size == 1)
            {
                GC.KeepAlive(this);
                return addSewerPointToCalc(element);
            }

            // The neighbour count is tested before the fitting kind, so the bend class applies
            // only to parts with at most two connected neighbours.
            if (pcId == partClassId.PC_UNKONWNCOMP)
            {
                // Try to solve what kind of product it is
                if (element.endNeighbours.connectorsByDomain(Domain.DomainPiping).size > 2)
                {
                    pcId = partClassId.PC_MULTIWAYFITTING;
                }
                else if (element.partType == (int)PartType.Elbow || element.partType == (int)PartType.Cross
                         || element.partType == (int)SkewPartType)
                {
                    pcId = partClassId.PC_BENDRADIUS;
                }
                else
                {
                    pcId = partClassId.PC_ROUNDDUCTCONNECTOR;
                }
            }
            else if (pcId == partClassId.PC_THREEWAYVALVE)
            {
                if (mrvModule.pwpn_is_sewer((CMrvXwpNetwork*)m_mrvNetwork))
                {
                    string message = CRevString.localStr(22437,
                        "3-port valve is not supported in drainage calculation. ElementID:") + " "
                        + element.Id64.ToString();
                    message += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                    throw new ERevFaultyElementException(element, message);
                }
                else if (mrvModule.pwpn_is_sprinkler((CMrvXwpNetwork*)m_mrvNetwork))
                {
                    string message = CRevString.localStr(22435,
                        "3-port valve is not supported in sprinkler calculation. ElementID:") + " "
                        + element.Id64.ToString();

                    message += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                    throw new ERevFaultyElementException(element, message);
                }
            }
            GC.KeepAlive(this);
            return addPipePartToCalc(pcId, element);
        }

        // Function to add gas device to calculation
        protected virtual NetworkStatesNew addGasDeviceToCalc(CRevProductElement element)
        {
            // Gas devices follow the unknown-part path, which chooses between a connector curve
            // part and addNonBelvilixHydronicDeviceToCalc.
            return addUnknownPartToCalc(element);
        }

        protected unsafe void checkPermissionToEdit(CMrvPwp* pwp, CRevElement element)
        {
            // A native part whose element the user may not edit gets the no-file-permission error;
            // a null part is skipped.
            if (pwp != null && !element.PermissionToEdit)
            {
                mrvModule.xwp_setup_error((CMrvXwp*)pwp, (int)CMrvStatus.ErrorCodes.TRACE_MSG_NO_FILEPERMISSION);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Pairs the i-th entries of the two native arrays into CurveFlowDirection objects,
        /// serializes them with SaveToString and stores the string under the FlowDirections element
        /// setting. Example: in [10, 20] and out [11, 21] give the directions (10, 11) and (20,
        /// 21). Unequal lengths throw ArgumentException, and empty arrays write nothing, so an
        /// existing setting is left as it was.
        /// </summary>
        protected unsafe void writeFlowDirections(CRevDetailedElement revElem, CInt32Array* inArray, CInt32Array* outArray)
        {
            string strFlowDirs = null;
            CurveFlowDirectionArray flowDirArr = null;
            CurveFlowDirection dir = null;

            if (mrvModule.ia32_length(inArray) != mrvModule.ia32_length(outArray))
            {
                throw new System.ArgumentException("InArray length different than out array");
            }

            if (mrvModule.ia32_length(inArray) == 0)
            {
                // No arrays to save
                GC.KeepAlive(this);
                return;
            }

            strFlowDirs = null;
            flowDirArr = new CurveFlowDirectionArray();

            // Create an array of flow dir objects
            for (int i = 0; i < mrvModule.ia32_length(inArray); ++i)
            {
                dir = new CurveFlowDirection(mrvModule.ia32_element(inArray, i), mrvModule.ia32_element(outArray, i));
                flowDirArr.FlowDirections.Add(dir);
            }

            // Save to same format as belvilix uses
            flowDirArr.SaveToString(out strFlowDirs);

            // Write element setting
            CRevElementSettings elementSettings = new CRevElementSettings(revElem.element);
            elementSettings.setValue(CRevSettingNames.FlowDirections, strFlowDirs);
            elementSettings.saveWithoutCommit();
            GC.KeepAlive(this);
        }

        // Set accessory and point index route parameter
        protected unsafe void setIndexRouteParameter(CRevElement rElem, CMrvPwp* pwp)
        {
            // Index route parameters are written only when the range is NET_CALCULATION_RANGE_ALL,
            // and both are first reset to 0 so earlier values do not survive. A point passing
            // upw_is_hyd_point gets BALANCED when water balancing options exist and ONPATH when
            // they do not, so it receives exactly one of the two. Radiator, floor, ducted and zcr
            // points get ONPATH.
            if (range() == mrvNetwork.calculationRange.NET_CALCULATION_RANGE_ALL)
            {
                rElem.Parameters.setValue(CSharedParamId.PID_INDEXROUTE_ONPATH, 0);
                rElem.Parameters.setValue(CSharedParamId.PID_INDEXROUTE_BALANCED, 0);

                if (mrvModule.upw_is_hyd_point(pwp) && m_waterBalancingOpts != null)
                {
                    rElem.Parameters.setValue(CSharedParamId.PID_INDEXROUTE_BALANCED, 1);
                }
                if (mrvModule.upw_is_radiator_point(pwp) || mrvModule.upw_is_floor_point(pwp) || mrvModule.upw_is_ducted_point(pwp) || (mrvModule.upw_is_hyd_point(pwp) && m_waterBalancingOpts == null) || mrvModule.upw_is_zcr_point(pwp))
                {
                    rElem.Parameters.setValue(CSharedParamId.PID_INDEXROUTE_ONPATH, 1);
                }
            }

            GC.KeepAlive(this);
        }

        // Color index route
        protected override unsafe void applyElementHighlights()
        {
            // Builds two element lists in one pass over the native parts, skipping ghost parts and
            // ids that no longer resolve to a valid element. Points matched by the upw_is_*_point
            // tests go into the index route list for hydraulic, drainage or gas results, and are
            // shown green when the index route option is on or the network is gas. Deviating parts
            // are shown red for every result type.
            CMrvPwp* pwp = mrvModule.pwp_first(m_mrvNetwork);
            CRevDetailedElement elem, accElem;

            List<Element> indexRouteElems = new List<Element>();
            List<Element> deviationElems = new List<Element>();
            while (pwp != null)
            {
                if (!mrvModule.upw_is_ghost((CMrvXwp*)pwp))
                {
                    elem = m_elemIdManager.Element(mrvModule.xwp_element_id((CMrvXwp*)pwp));
                    if (elem != null && elem.element.IsValidObject)
                    {
                        // Collect index route points
                        if (m_resultOptions.resultType == (int)mrvNetworkResultType.NET_RESULT_HYDRAULIC ||
                        m_resultOptions.resultType == (int)mrvNetworkResultType.NET_RESULT_DRAINAGE ||
                        m_isGasNetwork)
                        {
                            if (mrvModule.upw_is_radiator_point(pwp) || mrvModule.upw_is_floor_point(pwp) || mrvModule.upw_is_ducted_point(pwp)
                                || mrvModule.upw_is_hyd_point(pwp) || mrvModule.upw_is_zcr_point(pwp))
                            {
                                accElem = m_elemIdManager.Element(mrvModule.xwp_element_id((CMrvXwp*)pwp));
                                if (accElem != null && accElem.element.IsValidObject)
                                {
                                    indexRouteElems.Add(accElem.element);
                                }
                            }
                        }
                        
                        if (mrvModule.xwp_is_deviating((CMrvXwp*)pwp))
                        {
                            deviationElems.Add(elem.element);
                        }
                    }
                }

                // Loop through
                pwp = mrvModule.pwp_next(pwp);
            }

            if (m_resultOptions.resultType == (int)mrvNetworkResultType.NET_RESULT_HYDRAULIC ||
                m_resultOptions.resultType == (int)mrvNetworkResultType.NET_RESULT_DRAINAGE ||
                m_isGasNetwork)
            {
                // Accessory highlighting
                if (m_resultOptions.highLightIndexRoute == true || m_isGasNetwork)
                {
                    // These are temporary graphic overrides, created while the transaction group
                    // opened by showNetworkResults is active.
                    ElementsTemporaryGraphicOverride.Create(OverrideType.Foreground,
                        new Color(0, 255, 0), m_primaryDocument.Application, indexRouteElems);
                }
            }

            // Color deviation results
            ElementsTemporaryGraphicOverride.Create(OverrideType.Foreground,
                new Color(255, 0, 0), m_primaryDocument.Application, deviationElems);
            GC.KeepAlive(this);
        }

        #endregion

        #region private functions

        /// <summary>
        /// Parts passing the size check (two piping connectors, one entry under the piping domain
        /// key) are added as PC_ROUNDDUCTCONNECTOR with edge value 4. Every other shape goes to
        /// addNonBelvilixHydronicDeviceToCalc.
        /// </summary>
        private NetworkStatesNew addUnknownPartToCalc(CRevProductElement element)
        {
            var connectors = element.endConnectors.connectorsByDomain(Domain.DomainPiping);
            if (connectors.size == 2 && connectors[Domain.DomainPiping].Count == 1)
            {
                // Special case: if other connector of product is connected to product which has already been added to calc model
                // as an end point, in result goes like: "end point -> unknown part -> network product". To add unknown part
                // in to calc model as a curve, it (product or curve) has to be connected to a product or curve which is not replaced by an end point.
                int noEdgeConnectorHydronic = 4;
                GC.KeepAlive(this);
                return addPipePartToCalc(partClassId.PC_ROUNDDUCTCONNECTOR, element, noEdgeConnectorHydronic);
            }
            else
            {
                return addNonBelvilixHydronicDeviceToCalc(element);
            }
        }

        private NetworkStatesNew addPipePartToCalc(partClassId pcId, CRevProductElement element)
        {
            // Zero is the default edge value for the three-argument overload; addUnknownPartToCalc
            // passes 4 instead.
            return addPipePartToCalc(pcId, element, 0);
        }

        // Reverts the result display state and returns false
        private bool endNetworkResultsDisplay()
        {
            // Detaches the native network and ends the transaction groups exactly as the normal
            // end of showNetworkResults does, so an early exit leaves no group open. It returns
            // false so callers can return its result directly.
            mrvModule.pwpn_detach();
            endTransactionGroups();
            return false;
        }

        /// <summary>
        /// Each fitting adder checks the number of connected neighbours only for whole-network
        /// calculations, then adds the part under its fittingPartType. Elbows and unions need 2,
        /// caps 1, crosses 4 and tees 3, and flanges below also need 2. Example: a tee with one
        /// port open has 2 neighbours and throws when isWholeCalcNetwork is true, but is added for
        /// a single-element calculation.
        /// </summary>
        private NetworkStatesNew addElbowToCalc(CRevProductElement element)
        {
            string desc = null;
            if (element.endNeighbours.size != 2 && isWholeCalcNetwork)
            {
                desc = CRevString.localStr(22416, "Bend connection problem. ElementID:") + " "
                    + element.Id64.ToString();
                desc += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc);
            }
            NetworkStatesNew state = addPipePartToCalc((partClassId)element.fittingPartType, element);
            GC.KeepAlive(this);
            return state;
        }
        private NetworkStatesNew addCapToCalc(CRevProductElement element)
        {
            string desc = null;
            if (element.endNeighbours.size != 1 && isWholeCalcNetwork)
            {
                // Incorrect element connection
                desc = CRevString.localStr(22424, "Plug connection problem. ElementID:") + " "
                    + element.Id64.ToString();
                desc += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc);
            }
            NetworkStatesNew state = addPipePartToCalc((partClassId)element.fittingPartType, element);
            GC.KeepAlive(this);
            return state;
        }
        private NetworkStatesNew addCrossToCalc(CRevProductElement element)
        {
            string desc = null;

            if (element.endNeighbours.size != 4 && isWholeCalcNetwork)
            {
                // Incorrect element connection
                desc = CRevString.localStr(22422, "X-branch connection problem. ElementID:") + " "
                    + element.Id64.ToString();
                desc += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc);
            }
            NetworkStatesNew state = addPipePartToCalc((partClassId)element.fittingPartType, element);
            GC.KeepAlive(this);
            return state;
        }

        private NetworkStatesNew addTeeToCalc(CRevProductElement element)
        {
            string desc = null;

            if (element.endNeighbours.size != 3 && isWholeCalcNetwork)
            {
                // Incorrect element connection
                desc = CRevString.localStr(22418, "T-branch connection problem. ElementID:") + " "
                    + element.Id64.ToString();
                desc += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc);
            }
            NetworkStatesNew state = addPipePartToCalc((partClassId)element.fittingPartType, element);
            GC.KeepAlive(this);
            return state;
        }

        private NetworkStatesNew addUnionToCalc(CRevProductElement element)
        {
            string desc = null;

            if (element.endNeighbours.size != 2 && isWholeCalcNetwork)
            {
                // Incorrect element connection
                desc = CRevString.localStr(22426, "Joint connection problem. ElementID:") + " "
                    + element.Id64.ToString();
                desc += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc);
            }
            NetworkStatesNew state = addPipePartToCalc((partClassId)element.fittingPartType, element);
            GC.KeepAlive(this);
            return state;
        }

        /// <summary>
        /// Multiport fittings are rejected for any non-sewer network when the network exists and
        /// the whole network is calculated. They also need at least three connected or plugged
        /// ports. Example: a four-port fitting with two connected ports in a sewer network throws
        /// the second message.
        /// </summary>
        private unsafe NetworkStatesNew addNBranchToCalc(CRevProductElement element)
        {
            string desc = null;
            string desc2 = null;

            if (m_mrvNetwork != null && !mrvModule.pwpn_is_sewer((CMrvXwpNetwork*)m_mrvNetwork) && isWholeCalcNetwork) // not supported in calculation
            {
                desc = CRevString.localStr(22429, "Multiport fitting is supported only in drainage flow calculation.");
                desc += " " + CRevString.localStr(22282, "Element id") + ": " + element.Id64;
                desc += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc);
            }

            if (element.endNeighbours.size < 3 && isWholeCalcNetwork)
            {
                desc2 = CRevString.localStr(22447, "Note!- At least 3 of the ports in the N-branch fitting has to be connected or plugged to be able to run calculations! Element ID:")
                    + " " + element.Id64.ToString();
                desc2 += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc2);
            }

            NetworkStatesNew state = addPipePartToCalc((partClassId)element.fittingPartType, element);
            GC.KeepAlive(this);
            return state;
        }

        /// <summary>
        /// Pumps use PartTypeQpd rather than fittingPartType, and no connection count is checked.
        /// </summary>
        private NetworkStatesNew addPumpToCalc(CRevProductElement element)
        {
            // Add as pipe part
            partClassId pcId = (partClassId)element.PartTypeQpd;

            GC.KeepAlive(this);
            return addPipePartToCalc(pcId, element);
        }

        private unsafe NetworkStatesNew addPlumbingFixtureToCalc(CRevProductElement element)
        {
            // Decides the point kind from the network type and the connectors. In a sewer network,
            // a product for which isBelvilixProduct is false, other than a fountain or outdoor
            // well, becomes a sewer point when it has a Sanitary connector. In a domestic water
            // network, such a product other than a water connector becomes a water point when it
            // has a cold-water connector, or failing that a hot-water one. Anything else is
            // dispatched by part class; other classes are not added, and NetworkOk is returned.
            NetworkStatesNew addToCalc = NetworkStatesNew.NetworkOk;

            bool isWaterPoint = false;
            bool isSewerType = false;

            CRevConnector fixtureCon = null;
            CRevConnector fixtureCon2 = null;
            CRevConnector plumbingFixtureCon = null;

            if (mrvModule.pwpn_is_sewer((CMrvXwpNetwork*)m_mrvNetwork) && !element.isBelvilixProduct() && element.PartTypeQpd != (int)partClassId.PC_FOUNTAIN && element.PartTypeQpd != (int)partClassId.PC_OUTDOORWELL)
            {
                plumbingFixtureCon = element.endConnectors.connectorBySystemClassification((int)MEPSystemClassification.Sanitary);
                // The explicit bool conversion of the connector is true when a connector of that
                // classification was found.
                if ((bool)plumbingFixtureCon)
                {
                    isSewerType = true;
                }
            }
            else if (mrvModule.pwpn_is_domesticwater((CMrvXwpNetwork*)m_mrvNetwork) && !element.isBelvilixProduct() && element.PartTypeQpd != (int)partClassId.PC_WATERCONNECTOR)
            {
                fixtureCon = element.endConnectors.connectorBySystemClassification((int)MEPSystemClassification.DomesticColdWater);
                if ((bool)fixtureCon)
                {
                    isWaterPoint = true;
                }
                else
                {
                    fixtureCon2 = element.endConnectors.connectorBySystemClassification((int)MEPSystemClassification.DomesticHotWater);
                    if ((bool)fixtureCon2)
                    {
                        isWaterPoint = true;
                    }
                }
            }

            // Decide what koind of point it is
            if (isWaterPoint)
            {
                // Store product object to be used at translation
                element.product = new CRevWaterPoint();
                // fetchCalculationData runs before the add call, so the product already holds the
                // element's data when the point is added.
                element.product.fetchCalculationData(element);
                addToCalc = addWaterPointToCalc(element);
            }
            else if (isSewerType)
            {
                // Store product object to be used at translation
                element.product = new CRevSewer();
                element.product.fetchCalculationData(element);
                addToCalc = addSewerPointToCalc(element);
            }
            else
            {
                switch ((partClassId)element.PartTypeQpd)
                {
                    case partClassId.PC_WATERCONNECTOR:
                        addToCalc = addWaterPointToCalc(element);
                        break;
                    case partClassId.PC_FOUNTAIN:
                        addToCalc = addSewerPointToCalc(element);
                        break;
                    case partClassId.PC_OUTDOORWELL:
                        addToCalc = addOutdoorWellToCalc(element);
                        break;
                }
            }

            GC.KeepAlive(this);
            return addToCalc;
        }

        private NetworkStatesNew addFlangeToCalc(CRevProductElement element)
        {
            string desc = null;
            if (element.endNeighbours.size != 2 && isWholeCalcNetwork)
            {
                // Incorrect element connection
                desc = CRevString.localStr(22427, "Flange connection problem. ElementID:") + " "
                    + element.Id64.ToString();
                desc += documentRange.Size < 2 ? "" : " (" + element.OwnerDocument.Title + ")";
                throw new ERevFaultyElementException(element, desc);
            }
            NetworkStatesNew state = addPipePartToCalc((partClassId)element.fittingPartType, element);
            GC.KeepAlive(this);
            return state;
        }

        /// <summary>
        /// Finds pipes with exactly one connected piping neighbour, records each in m_rootPipes,
        /// and returns the distinct valid piping systems on those pipes, keyed by ObjectId.
        /// m_rootPipes is only added to here, so repeated calls keep earlier entries.
        /// </summary>
        private List<PipingSystem> rootPartSystems()
        {
            Dictionary<ObjectId, PipingSystem> sysDic = new Dictionary<ObjectId, PipingSystem>();
            CRevSystem pSystem = null;
            foreach (CRevDetailedElement revElem in revElements)
            {
                if (!revElem.isPipe())
                {
                    continue;
                }
                if (revElem.endNeighbours.connectorsByDomain(Domain.DomainPiping).size != 1)
                {
                    continue;
                }

                ObjectId pipeId = revElem.element.GetObjectId(ObjectIdScope.Document);
                m_rootPipes.Add(pipeId);

                foreach (MEPSystem system in revElem.endConnectors.get_domainSystems(Domain.DomainPiping))
                {
                    pSystem = CRevSystem.create(system);

                    if (pSystem == null)
                    {
                        continue;
                    }

                    if (!pSystem.isPiping)
                    {
                        continue;
                    }

                    if (!isValidSystem(pSystem.mepSystemType.SystemClassification))
                    {
                        continue;
                    }
                    PipingSystem pipingSystem = (PipingSystem)pSystem.mepSystem;
                    ObjectId sysId = pipingSystem.GetObjectId(ObjectIdScope.Document);
                    if (!sysDic.ContainsKey(sysId))
                    {
                        sysDic.Add(sysId, pipingSystem);
                    }
                }
            }
            var s = new List<PipingSystem>(sysDic.Values);
            GC.KeepAlive(this);
            return s;
        }

        // Check and correct heatingstudy hydronics
        private unsafe void setFixedHydronicDeviceFlow(CMrvPwpHydronicDevice* netPart, CRevConnectorSet allowedConnectors)
        {
            // Take first valid
            double flowRate = 0;
            // The first connector with non-zero flow wins, in set order; example: flows 0 and 0.12
            // give 0.12. With no non-zero flow, a fixed flow of 0 is set.
            foreach (CRevConnector con in allowedConnectors)
            {
                flowRate = con.flow_ls;
                if (flowRate != 0)
                {
                    break;
                }
            }

            mrvModule.hyd_set_fixed_flow(netPart, (float)flowRate);
            GC.KeepAlive(this);
        }

        private string shuntsSystemCodes()
        {
            // Builds a "/"-separated list of system codes from the primary and then the secondary
            // circuit of every shunt. The shared HashSet lets each system contribute once across
            // all shunts. Returns null when no shunt has a coded system.
            List<CRevDetailedElement> shunts = elementsByPartClass(BuiltInCategory.OST_MechanicalEquipment, partClassId.PC_SHUNT);
            HashSet<MEPSystem> addedSystems = new HashSet<MEPSystem>();
            string systemDesc = null;

            foreach (CRevDetailedElement shunt in shunts)
            {
                getShuntSystemCodes(addedSystems, shunt.endConnectors.primaryCircuitConnectors(), ref systemDesc);
                getShuntSystemCodes(addedSystems, shunt.endConnectors.secondaryCircuitConnectors(), ref systemDesc);
            }

            GC.KeepAlive(this);
            return systemDesc;
        }

        private void getShuntSystemCodes(ICollection<MEPSystem> addedSystems, CRevConnectorSet shuntConnectors, ref string systemDesc)
        {
            // Within one connector set, the last non-empty supply code and the last non-empty
            // return code are kept and appended supply first. Example: starting from null, supply
            // "S1" and return "R1" give "S1/R1"; a second set with "S2" and "R2" gives
            // "S1/R1/S2/R2". A system already in addedSystems adds nothing, even if it was first
            // seen on another shunt.
            string suplpid = null, retpid = null;

            foreach (CRevConnector shuntConnector in shuntConnectors)
            {
                MEPSystem system = shuntConnector.connector.MEPSystem;
                if (system == null)
                {
                    continue;
                }

                Document doc = shuntConnector.owner.Document;

                if (addedSystems.Contains(system))
                {
                    continue;
                }
                addedSystems.Add(system);

                string text = null;
                using (CElementParameters pp = new CElementParameters(system))
                {
                    pp.tryGetValue(CSharedParamId.PID_SYS_CODE, ref text);
                }

                if (!string.IsNullOrEmpty(text))
                {
                    if (shuntConnector.systemClassification() == (int)MEPSystemClassification.SupplyHydronic)
                    {
                        suplpid = text;
                    }
                    else if (shuntConnector.systemClassification() == (int)MEPSystemClassification.ReturnHydronic)
                    {
                        retpid = text;
                    }
                }
            }

            // Set desc
            if (!string.IsNullOrEmpty(suplpid))
            {
                if (!string.IsNullOrEmpty(systemDesc))
                {
                    systemDesc += "/";
                }
                systemDesc += suplpid;
            }

            if (!string.IsNullOrEmpty(retpid))
            {
                if (!string.IsNullOrEmpty(systemDesc))
                {
                    systemDesc += "/";
                }
                systemDesc += retpid;
            }
            GC.KeepAlive(this);
        }

        private unsafe void setDomesticPressureMode([MarshalAs(UnmanagedType.U1)] bool calculatePressure, [MarshalAs(UnmanagedType.U1)] bool useGivenPressureAtOutlet, float pressureDrop_pa)
        {
            // Three modes: no pressure calculation with a drop of 0; total pressure with a drop of
            // 0; or pressure at outlet, which also adds two informational trace messages and
            // passes pressureDrop_pa. Example: calculatePressure true with
            // useGivenPressureAtOutlet false selects EPMI_TOTALPRESSURE with a drop of 0.
            CMrvPwpNetwork.domesticPressureModeId pressMode = CMrvPwpNetwork.domesticPressureModeId.EPMI_NOCALC;
            float pressDropVP = 0;

            if (calculatePressure)
            {
                if (useGivenPressureAtOutlet)
                {
                    mrvModule.xmwp_setup_trace((CMrvXwpNetwork*)m_mrvNetwork, (int)CMrvStatus.TraceMessages.TRACE_MSG_INF_PRESSURE_LOSS_IN_OUTLET_CALCULATED);
                    mrvModule.xmwp_setup_trace((CMrvXwpNetwork*)m_mrvNetwork, (int)CMrvStatus.TraceMessages.TRACE_MSG_INF_PRESSURE_CHANGED_TO_COLD_WATER_VALUE);

                    pressMode = CMrvPwpNetwork.domesticPressureModeId.EPMI_PRESSUREATOUTLET;
                    pressDropVP = pressureDrop_pa;
                }
                else
                {
                    pressMode = CMrvPwpNetwork.domesticPressureModeId.EPMI_TOTALPRESSURE;
                }
            }

            mrvModule.pwpn_set_domestic_pressure_mode(m_mrvNetwork, pressMode, pressDropVP);
            GC.KeepAlive(this);
        }

        // Check if thee way valve is near to revit element revElem
        [return: MarshalAs(UnmanagedType.U1)]
        private bool isThreeWayValveNearby(CRevElement revElem)
        {
            // Looks at most two steps away: a three-way valve directly on a connector, or one
            // behind an adjacent tap-adjustable or valve-connector fitting returned by
            // neighbourFittingsByPartType. A valve further away is not found.
            List<PartType> partTypes = new List<PartType>();
            partTypes.Add(PartType.TapAdjustable);
            partTypes.Add(ValveConnectorPartType);

            foreach (CRevConnector revConn in revElem.endConnectors)
            {
                CRevConnector connector = revConn.neighbour();
                if (connector == null)
                {
                    continue;
                }
                CRevElement neighbour = new CRevElement(connector.owner);
                if (neighbour.PartTypeQpd == (int)partClassId.PC_THREEWAYVALVE)
                {
                    GC.KeepAlive(this);
                    return true;
                }
                List<CRevProductElement> neighbourProducts = CRevProductElement.neighbourFittingsByPartType(revConn, partTypes);

                foreach (CRevProductElement prod in neighbourProducts)
                {
                    foreach (CRevConnector revFittingConn in prod.endConnectors)
                    {
                        CRevConnector conn = revFittingConn.neighbour();
                        if (conn == null)
                        {
                            continue;
                        }

                        CRevElement neigh = new CRevElement(conn.owner);
                        if (neigh.PartTypeQpd == (int)partClassId.PC_THREEWAYVALVE)
                        {
                            GC.KeepAlive(this);
                            return true;
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return false;
        }

        private void checkThreeWayValves(List<CRevDetailedElement> threeWayValves)
        {
            // For each valve, every non-electrical connector must lead to a neighbouring curve,
            // and the classification of each curve's first connector is collected without
            // duplicates. Exactly two distinct classifications are required. Example: branches
            // Supply, Supply, Return give two and pass; three Supply branches give one and throw;
            // a branch without a pipe throws at once.
            CRevDetailedElement threeWayValve = null;
            string showCompleatRoute, message;
            List<int> foundSystemClassification = null;

            foreach (CRevDetailedElement element in threeWayValves)
            {
                threeWayValve = element;

                // Make list of system codes from neighbours
                foundSystemClassification = new List<int>();
                // Electrical connectors are excluded, so only the valve's other ports need a
                // neighbouring pipe.
                foreach (CRevConnector connector in threeWayValve.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical))
                {
                    CRevCurveElement curveElement = CRevCurveElement.neighbourCurve(connector);

                    if ((bool)curveElement)
                    {
                        CRevConnector curveConnector = curveElement.endConnectors.connectorAt(0);
                        int systemClassification = curveConnector.systemClassification();
                        if (!foundSystemClassification.Contains(systemClassification))
                        {
                            foundSystemClassification.Add(systemClassification);
                        }
                    }
                    else
                    {
                        message = CRevString.localStr(22439, "3-port valve connection problem. There should be at least one pipe in every 3-port valve branch. ElementID:") + " " +
                        threeWayValve.Id64.ToString();
                        message += documentRange.Size < 2 ? "" : " (" + threeWayValve.OwnerDocument.Title + ")";
                        throw new ERevFaultyElementException(threeWayValve, message);
                    }
                }

                if (foundSystemClassification.Count != 2)
                {
                    showCompleatRoute = CRevString.localStr(22441, "The one neighbour pipe of 3-port valve has to be in different system classification. The pipe system classification can be changed by deleting pipe segment and adding new pipe with different system classification than main pipe. ElementID:") + " "
                        + threeWayValve.Id64.ToString();

                    showCompleatRoute += documentRange.Size < 2 ? "" : " (" + threeWayValve.OwnerDocument.Title + ")";
                    throw new ERevFaultyElementException(threeWayValve, showCompleatRoute);
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private static bool isHeaderPipeManifold(CRevDetailedElement revElem, int subtype)
        {
            int count = 0;
            // True only for the header sizing subtype when PID_HEN_OUTLETS exists and is positive;
            // a missing parameter or zero outlets gives false.
            if ( subtype == (int)qPipeSubTypeParamId.MIVER_T42_SIZING_TYPE_HEADER && revElem.Parameters.tryGetValue(CSharedParamId.PID_HEN_OUTLETS, ref count ) && count > 0 )
            {
                return true;
            }
            return false;
        }

        private unsafe void setAdjustmentPoint(CMrvPwp* pwp, CRevProductElement element)
        {
            // Adjustment points apply only when pipe balancing options exist. Both design values
            // are read in liters per second and pascals and must be positive; example: 0.2 l/s
            // with 0 Pa sets nothing.
            if (m_balancingOpts == null)
            {
                return;
            }

            double designFlowRate = 0;
            double designPressureLoss = 0;

            element.Parameters.tryGetValue(CSharedParamId.PID_ADJUSTEDFLOWRATE, ref designFlowRate, UnitTypeId.LitersPerSecond);
            element.Parameters.tryGetValue(CSharedParamId.PID_HYDR_PRESSUREBALANCED, ref designPressureLoss, UnitTypeId.Pascals);

            if (designFlowRate > 0 && designPressureLoss > 0)
            {
                mrvModule.upw_set_adjusnment_point(pwp, (float)designFlowRate, (float)designPressureLoss);
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool checkPipeSeriesMaterial(CQpdPipeSeriesArray* psa)
        {
            // Returns false at the first series whose material is 0; an empty array returns true.
            for (int i = 0; i < mrvModule.xoa_length((CObjArray*)psa); i++)
            {
                CQpdPipeSeries* obj = mrvModule.psa_element(psa, i);
                if (mrvModule.ps_material(obj) == 0)
                {
                    return false;
                }
            }
            GC.KeepAlive(this);
            return true;
        }


        private void checkMirroredElement(CRevProductElement element, CRevOperationResult result)
        {
            // Mirrored family instances are not rejected here: an error message is added to result
            // and processing continues. Elements without a family instance are ignored.
            if (element.famInstance != null)
            {
                if (element.famInstance.Mirrored)
                {
                    result.addResultMessage(CRevString.localStr(22409, "Mirrored element is not supported."), 0, CRevResultMessage.ResultType.Error, element.element);
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool setReducersSize(Document doc, List<CRevDetailedElement> reducers, List<CRevTapCurveDataNew> tapCurves)
        {
            // For each reducer whose two neighbours are curves, need no reducer and are centric
            // within 3.0, the reducer is disconnected and deleted. The curves are then joined when
            // they share a category, or reconnected directly otherwise. Reducers whose neighbours
            // need a reducer or are offset get sizes from their calculation data, followed by
            // reducer offsets. Returns false only for an empty list.
            if (reducers.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }

            CRevDetailedElement reducer = null;
            CRevConnector end1 = null, end2 = null, neigh1 = null, neigh2 = null;
            CRevDetailedElement neighbor1 = null, neighbor2 = null;

            List<CRevConnector> disconnectedCons = null;
            CRevCurveElement curve1 = null, curve2 = null;

            List<CRevDetailedElement> eccReducers = new List<CRevDetailedElement>();

            foreach (CRevDetailedElement rdcr in reducers)
            {
                reducer = rdcr;
                // The reducer is reloaded before use, because earlier iterations delete reducers
                // and change the curves around them.
                reducer.refresh();
                this.stepProgressBar();

                // if some other process deleted the reducer, skip.
                if (!reducer.isValid)
                {
                    continue;
                }

                if (reducer.endConnectors != null && reducer.endConnectors.size == 2)
                {
                    end1 = reducer.endConnectors.connectorAt(0);
                    end2 = reducer.endConnectors.connectorAt(1);

                    if (!(bool)end1 || !end1.isValid || !(bool)end2 || !end2.isValid)
                    {
                        continue;
                    }

                    neigh1 = end1.neighbour();
                    neigh2 = end2.neighbour();

                    neighbor1 = null;
                    neighbor2 = null;

                    // Both neighbours must exist and be valid; a reducer with an open end is
                    // neither joined nor sized here.
                    if ((bool)neigh1 && neigh1.isValid && (bool)neigh2 && neigh2.isValid)
                    {
                        neighbor1 = CRevElementFactory.instance.createDetailedElement(neigh1.owner);
                        neighbor2 = CRevElementFactory.instance.createDetailedElement(neigh2.owner);

                        // A centric pair that needs no reducer but has a non-curve neighbour is
                        // left untouched. Only pairs failing the reducer or centric test become
                        // eccentric reducers.
                        if (neigh1.isReducerNeededWith(neigh2) == false
                            && neigh1.isCentricTo(neigh2, 3.0))
                        {
                            if ((bool)neighbor1 &&
                                (bool)neighbor2 &&
                                neighbor1.isCurve() && neighbor2.isCurve())
                            {
                                // These could be joined.

                                // First disconnect and store valid connectors.
                                disconnectedCons = reducer.disconnect();

                                // Then delete the reducer.
                                reducer.OwnerDocument.Delete(reducer.element.Id);

                                // Curves could be joined if there is no offset between the curves
                                curve1 = neighbor1 as CRevCurveElement;
                                curve2 = neighbor2 as CRevCurveElement;

                                // The curves are refreshed after the reducer deletion, so their
                                // connector state reflects the removal before they are joined.
                                curve1.refresh();
                                curve2.refresh();

                                if (curve1.category64 == curve2.category64)
                                {
                                    joinCurves(curve1, curve2, tapCurves);
                                }
                                else
                                {
                                    // Curves of different categories are not joined. When both
                                    // disconnected connectors are still valid, the pipe-curve end
                                    // is moved to the other connector's origin and the two are
                                    // connected directly; the first connector is moved when both
                                    // belong to pipe curves.
                                    if (disconnectedCons.Count == 2 && disconnectedCons[0].isValid && disconnectedCons[1].isValid)
                                    {
                                        if (disconnectedCons[0].ownerCategory64 == (long)BuiltInCategory.OST_PipeCurves)
                                        {
                                            disconnectedCons[0].moveNextTo(disconnectedCons[1].connector.Origin);
                                        }
                                        else if (disconnectedCons[1].ownerCategory64 == (long)BuiltInCategory.OST_PipeCurves)
                                        {
                                            disconnectedCons[1].moveNextTo(disconnectedCons[0].connector.Origin);
                                        }
                                        disconnectedCons[0].connector.ConnectTo(disconnectedCons[1].connector);
                                    }
                                }
                            }
                        }
                        else
                        {
                            eccReducers.Add(reducer);
                        }
                    }
                }
            }

            // Apply sizes to eccentric reducers
            foreach (CRevDetailedElement reducer1 in eccReducers)
            {
                // Eccentric reducers stay in place. Their sizes come from calculation data, and
                // the offsets for all of them are set afterwards in one call.
                reducer1.calculationData.applySizes(CRevElemDimensions.widthAndHeight);
            }

            // setReducerOffsets runs even when no eccentric reducers were found, in which case it
            // receives an empty list.
            CRevCalcResultData.setReducerOffsets(doc, eccReducers);

            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// releaseResources runs inside a try, so base.Dispose(true) in the finally still runs if
        /// releasing throws. The non-disposing path skips releaseResources and goes straight to the
        /// base class. On .NET Framework, the attribute lets this method's handlers see
        /// corrupted-state exceptions.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.releaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion
    }
}
