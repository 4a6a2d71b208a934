/*
 * Filters connectors and elements by a set of electrical systems stored under their id values. A
 * connector is matched through its electrical system type against the types of the stored systems,
 * while an element is matched through the systems its wire circuits or MEP model belong to, by
 * exact id. An empty set lets everything through, and the base class turns these checks into allow
 * decisions, optionally inverted.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevElectricalSystemFilterRule : CRevElementFilterRuleBase
    {
        /// <summary>
        /// Keyed by ElemId.GetValue of each system id, so the same system added twice is stored
        /// once.
        /// </summary>
        protected Dictionary<long, ElectricalSystem> m_systems;

        public CRevElectricalSystemFilterRule(IEnumerable<ElectricalSystem> systems)
        {
            m_systems = new Dictionary<long, ElectricalSystem>();
            addConditions(systems);
        }

        public CRevElectricalSystemFilterRule(ElectricalSystem system)
        {
            if ((object)system == null)
            {
                throw new ArgumentException("system is null");
            }
            m_systems = new Dictionary<long, ElectricalSystem>();
            m_systems.Add(ElemId.GetValue(system.Id), system);
        }

        public CRevElectricalSystemFilterRule()
        {
            m_systems = new Dictionary<long, ElectricalSystem>();
        }

        /// <summary>
        /// Adds or replaces each system under its id value; a null entry throws partway through,
        /// leaving the systems before it already added.
        /// </summary>
        public int addConditions(IEnumerable<ElectricalSystem> conditions)
        {
            ElectricalSystem electricalSystem = null;
            if (conditions == null)
            {
                throw new ArgumentException("conditions is null");
            }
            int result = 0;
            using (IEnumerator<ElectricalSystem> enumerator = conditions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    electricalSystem = enumerator.Current;
                    if ((object)electricalSystem == null)
                    {
                        throw new ArgumentException("Null object in collection");
                    }
                    m_systems[ElemId.GetValue(electricalSystem.Id)] = electricalSystem;
                }
            }
            return result;
        }

        public void clearConditions()
        {
            m_systems.Clear();
        }

        /// <summary>
        /// Example: with a stored system of type PowerCircuit, an electrical connector whose
        /// ElectricalSystemType is PowerCircuit passes, one with another type passes only if its
        /// owner category is -2008039, and a non-electrical connector fails on the domain check.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkConnectorMatch(CRevConnector con)
        {
            bool result;
            if (con == null)
            {
                result = false;
            }
            else if (m_systems.Count <= 0)
            {
                result = true;
            }
            else if (con.connector.Domain != Domain.DomainElectrical)
            {
                result = false;
            }
            else
            {
                result = false;
                // Matching here is by system type, not by system id, so any system of a stored
                // type qualifies.
                ElectricalSystemType systemType = con.connector.ElectricalSystemType;
                foreach (ElectricalSystem value in m_systems.Values)
                {
                    if (value.SystemType == systemType)
                    {
                        result = true;
                        break;
                    }
                }
                // Connectors whose owner category value is -2008039 pass even when no stored type
                // matches.
                if (!result && con.ownerCategory64 == -2008039)
                {
                    result = true;
                }
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkElementMatch(CRevElement revElem)
        {
            bool result;
            IEnumerable<ElectricalSystem> enumerable = null;
            IEnumerator<ElectricalSystem> enumerator = null;
            ElementId elementId = null;
            ElectricalSystem electricalSystem = null;
            MEPModel mEPModel = null;
            FamilyInstance famInstance = null;
            if ((object)revElem == null)
            {
                result = false;
            }
            else if (m_systems.Count <= 0)
            {
                result = true;
            }
            else
            {
                enumerable = null;
                // Wires report their circuits through CRevWire; if building it throws, the element
                // is treated as having no systems and fails.
                if (revElem.isWire())
                {
                    try
                    {
                        CRevWire wire = new CRevWire(revElem.element);
                        enumerable = wire.circuits;
                    }
                    catch (Exception)
                    {
                        enumerable = null;
                    }
                }
                else
                {
                    // Other elements need a family instance with an MEP model; without either,
                    // enumerable stays null and the result is false.
                    famInstance = revElem.famInstance;
                    if (famInstance != null)
                    {
                        mEPModel = famInstance.MEPModel;
                        if (mEPModel != null)
                        {
                            enumerable = Welvidor.RevitAPI.Electrical.ElectricalUtils.GetAllElectricalSystems(mEPModel);
                        }
                    }
                }
                if (enumerable == null)
                {
                    result = false;
                }
                else
                {
                    result = false;
                    using (enumerator = enumerable.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            electricalSystem = enumerator.Current;
                            if (electricalSystem != null)
                            {
                                elementId = electricalSystem.Id;
                                // Unlike connectors, elements match by exact system id, and the
                                // first stored id found ends the scan.
                                if (!(elementId == null) && m_systems.ContainsKey(ElemId.GetValue(elementId)))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
