/*
 * Filters elements and connectors by Revit UniqueId strings. UniqueIdCondition holds the list of
 * ids and a deduplicating add, and CRevUniqueIdFilterRule passes an element whose own UniqueId is
 * listed, or a connector whose owner's UniqueId is listed, with an empty list passing everything.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public abstract class UniqueIdCondition : CRevElementFilterRuleBase
    {
        protected List<string> m_ruleConditions;

        /// <summary>
        /// Hands out the internal list, so edits made through it change the rule directly.
        /// </summary>
        public IList<string> conditions
        {
            get
            {
                return m_ruleConditions;
            }
        }

        /// <summary>
        /// Copies the strings, so the caller's list can change afterwards without affecting the
        /// rule.
        /// </summary>
        protected UniqueIdCondition(List<string> conditions)
        {
            if (conditions == null)
            {
                throw new ArgumentNullException("conditions");
            }
            m_ruleConditions = new List<string>();
            m_ruleConditions.AddRange(conditions);
        }

        /// <summary>
        /// Stores the id as given, without a duplicate check.
        /// </summary>
        protected UniqueIdCondition(string condition)
        {
            m_ruleConditions = new List<string>();
            m_ruleConditions.Add(condition);
        }

        protected UniqueIdCondition()
        {
            m_ruleConditions = new List<string>();
        }

        /// <summary>
        /// Duplicates are detected with List.Contains, which uses default string equality, the same
        /// ordinal, case-sensitive comparison the checks use.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool addCondition(string condition)
        {
            if (m_ruleConditions.Contains(condition))
            {
                return false;
            }
            m_ruleConditions.Add(condition);
            return true;
        }
    }

    public class CRevUniqueIdFilterRule : UniqueIdCondition
    {
        public CRevUniqueIdFilterRule(List<string> ids)
            : base(ids)
        {
        }

        public CRevUniqueIdFilterRule(string id)
            : base(id)
        {
        }

        public CRevUniqueIdFilterRule()
        {
        }

        /// <summary>
        /// Compares each listed id with the owner's UniqueId ordinally, so ids that differ only in
        /// letter case do not match; result stays true and only serves as the value Equals must
        /// return.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkConnectorMatch(CRevConnector con)
        {
            bool result = true;
            bool result2;
            string text = null;
            // An empty list means no restriction.
            if (m_ruleConditions.Count == 0)
            {
                result2 = true;
            }
            else
            {
                result2 = false;
                List<string>.Enumerator enumerator = m_ruleConditions.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    text = enumerator.Current;
                    if (text.Equals(con.owner.UniqueId, StringComparison.Ordinal) == result)
                    {
                        result2 = true;
                        break;
                    }
                }
            }
            return result2;
        }

        /// <summary>
        /// Same ordinal scan against the element's own UniqueId; the first equal entry ends the
        /// loop.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool checkElementMatch(CRevElement revElem)
        {
            bool result = true;
            bool result2;
            string text = null;
            if (m_ruleConditions.Count == 0)
            {
                result2 = true;
            }
            else
            {
                result2 = false;
                List<string>.Enumerator enumerator = m_ruleConditions.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    text = enumerator.Current;
                    if (text.Equals(revElem.element.UniqueId, StringComparison.Ordinal) == result)
                    {
                        result2 = true;
                        break;
                    }
                }
            }
            return result2;
        }
    }
}
