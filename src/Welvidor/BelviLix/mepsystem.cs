/*
 * Filters connectors and elements by MEP system, by system type, or both. CFilterCondition keeps a
 * plain list of element id values, which may mix system ids and system type ids, and
 * CRevMepSystemFilterRule checks a connector's system and its type against that list according to
 * filterMode and matchExactly. Element checks run the connector check over the element's end
 * connectors and record an error text on failure; an empty list lets everything through.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public abstract class CFilterCondition : CRevElementFilterRuleBase
    {
        /// <summary>
        /// Id values from ElemId.GetValue; system ids and system type ids share this one list.
        /// </summary>
        protected List<long> m_ruleConditions;

        public IList<long> conditions
        {
            get
            {
                return m_ruleConditions;
            }
        }

        /// <summary>
        /// Copies the ids, so later changes to the caller's list do not reach the rule.
        /// </summary>
        protected CFilterCondition(List<long> conditions)
        {
            if (conditions == null)
            {
                throw new ArgumentNullException("conditions");
            }
            m_ruleConditions = new List<long>();
            m_ruleConditions.AddRange(conditions);
        }

        protected CFilterCondition(long condition)
        {
            m_ruleConditions = new List<long>();
            m_ruleConditions.Add(condition);
        }

        protected CFilterCondition()
        {
            m_ruleConditions = new List<long>();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool hasCondition(long condition)
        {
            return m_ruleConditions.Contains(condition);
        }

        /// <summary>
        /// Returns false for an id already present, which is how addConditions counts only new ids.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool addCondition(long condition)
        {
            if (m_ruleConditions.Contains(condition))
            {
                return false;
            }
            m_ruleConditions.Add(condition);
            return true;
        }

        public void clearConditions()
        {
            m_ruleConditions.Clear();
        }
    }

    public class CRevMepSystemFilterRule : CFilterCondition
    {
        /// <summary>
        /// Flags read with HasFlag: Systems tests the connector's system id, SystemTypes tests its
        /// type id, and both together are combined according to matchExactly.
        /// </summary>
        private SystemFilterMode m_filterMode;

        public SystemFilterMode filterMode
        {
            get
            {
                SystemFilterMode result = m_filterMode;
                return result;
            }
            set
            {
                m_filterMode = value;
            }
        }

        /// <summary>
        /// Sets the mode before adding the type ids, so these ids are tested against system types
        /// only.
        /// </summary>
        public CRevMepSystemFilterRule(List<MEPSystemType> systemTypes)
        {
            filterMode = SystemFilterMode.SystemTypes;
            addConditions(systemTypes);
        }

        public CRevMepSystemFilterRule(List<MEPSystem> systems)
        {
            filterMode = SystemFilterMode.Systems;
            addConditions(systems);
        }

        /// <summary>
        /// The base copies the ids first; the mode then defaults to Systems, as in the other
        /// constructors that take no types.
        /// </summary>
        public CRevMepSystemFilterRule(List<long> systemIds)
            : base(systemIds)
        {
            filterMode = SystemFilterMode.Systems;
        }

        public CRevMepSystemFilterRule(long systemId)
            : base(systemId)
        {
            filterMode = SystemFilterMode.Systems;
        }

        public CRevMepSystemFilterRule()
        {
            filterMode = SystemFilterMode.Systems;
        }

        /// <summary>
        /// Returns how many type ids were new; ids already in the list are skipped and not counted.
        /// </summary>
        public int addConditions(List<MEPSystemType> conditions)
        {
            int addedCount;
            MEPSystemType mEPSystemType = null;
            addedCount = 0;
            using (List<MEPSystemType>.Enumerator enumerator = conditions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    mEPSystemType = enumerator.Current;
                    if (addCondition(ElemId.GetValue(mEPSystemType.Id)))
                    {
                        addedCount++;
                    }
                }
            }
            int result = addedCount;
            return result;
        }

        /// <summary>
        /// Example: systems with ids 5, 5 and 7 add two entries and return 2.
        /// </summary>
        public int addConditions(List<MEPSystem> conditions)
        {
            int addedCount;
            MEPSystem mEPSystem = null;
            addedCount = 0;
            using (List<MEPSystem>.Enumerator enumerator = conditions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    mEPSystem = enumerator.Current;
                    if (addCondition(ElemId.GetValue(mEPSystem.Id)))
                    {
                        addedCount++;
                    }
                }
            }
            int result = addedCount;
            return result;
        }

        /// <summary>
        /// Traced results with a non-empty list: Systems alone gives whether the system id is
        /// listed; SystemTypes alone gives whether the type id is listed; both flags without
        /// matchExactly pass if either id is listed; both flags with matchExactly need both; with
        /// no flag set, any connector that has a system passes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkConnectorMatch(CRevConnector con)
        {
            bool result;
            if (m_ruleConditions.Count == 0)
            {
                result = true;
            }
            else if (con.connector.MEPSystem == null)
            {
                result = false;
            }
            else
            {
                bool systemMatches;
                bool bothModes;
                int bothModesSet;
                if (filterMode.HasFlag(SystemFilterMode.Systems) && filterMode.HasFlag(SystemFilterMode.SystemTypes))
                {
                    bothModesSet = 1;
                }
                else
                {
                    bothModesSet = 0;
                }
                bothModes = bothModesSet != 0;
                // Starts true so that, when systems are not checked, it does not block the
                // combinations below.
                systemMatches = true;
                if (filterMode.HasFlag(SystemFilterMode.Systems))
                {
                    systemMatches = m_ruleConditions.Contains(ElemId.GetValue(con.connector.MEPSystem.Id));
                }
                // A listed system id returns true at once, unless both modes are on with
                // matchExactly, in which case the type is needed as well.
                if (systemMatches && bothModes && !matchExactly)
                {
                    result = true;
                }
                else if (systemMatches && !bothModes && filterMode.HasFlag(SystemFilterMode.Systems))
                {
                    result = true;
                }
                else
                {
                    // Same default of true when the type is not checked.
                    bool typeMatches = true;
                    if (filterMode.HasFlag(SystemFilterMode.SystemTypes))
                    {
                        typeMatches = m_ruleConditions.Contains(ElemId.GetValue(con.connector.MEPSystem.GetTypeId()));
                    }
                    if (systemMatches && typeMatches)
                    {
                        result = true;
                    }
                    else if ((systemMatches || typeMatches) && bothModes && !matchExactly)
                    {
                        result = true;
                    }
                    else if (filterMode.HasFlag(SystemFilterMode.SystemTypes))
                    {
                        result = typeMatches && systemMatches;
                    }
                    else if (filterMode.HasFlag(SystemFilterMode.Systems))
                    {
                        result = systemMatches;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Example with three end connectors where only the second matches: without matchExactly,
        /// the scan stops at the second with true; with matchExactly, it stops at the first with
        /// false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkElementMatch(CRevElement revElem)
        {
            bool matched;
            IEnumerator enumerator = null;
            bool result;
            CRevConnector cRevConnector = null;
            if (m_ruleConditions.Count == 0)
            {
                result = true;
            }
            else
            {
                matched = false;
                // An element with no end connectors leaves matched false and is rejected.
                enumerator = revElem.endConnectors.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        cRevConnector = (CRevConnector)enumerator.Current;
                        if (checkConnectorMatch(cRevConnector))
                        {
                            matched = true;
                            if (!matchExactly)
                            {
                                break;
                            }
                        }
                        else if (matchExactly)
                        {
                            matched = false;
                            break;
                        }
                    }
                }
                finally
                {
                    // The non-generic enumerator is disposed by hand when it supports IDisposable,
                    // as foreach would do.
                    if (enumerator is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
                // The error text is set here after allowElement has cleared it, and it stays set
                // even when inversed turns the result into true.
                if (!matched)
                {
                    errorText = CRevString.localStr(22636, "Element belongs to illegal system");
                }
                result = matched;
            }
            return result;
        }
    }
}
