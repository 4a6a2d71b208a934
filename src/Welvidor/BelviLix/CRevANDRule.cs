/*
 * Combines several filter rules with logical AND. The base class holds its own list of conditions,
 * and the concrete rule checks each condition in order. It rejects as soon as one condition does
 * not allow the connector or element. Null entries in the list are skipped, so a list that is
 * empty or holds only nulls allows everything.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;


namespace Welvidor.BelviLix
{
	public abstract class CRevANDRuleBase : CRevElementFilterRuleBase
	{
		/// <summary>
		/// The rule's own list of conditions. The list-taking constructor copies the caller's list
		/// into it, so later changes to the caller's list do not reach the rule.
		/// </summary>
		protected List<CRevElementFilterRuleBase> m_ruleConditions;

		/// <summary>
		/// Returns the internal list itself, so adding to or removing from it through this property
		/// changes what the rule checks.
		/// </summary>
		public IList<CRevElementFilterRuleBase> conditions
		{
			get
			{
				return m_ruleConditions;
			}
		}


		protected CRevANDRuleBase(List<CRevElementFilterRuleBase> conditions)
		{
			if (conditions == null)
			{
				throw new ArgumentNullException("conditions");
			}

			m_ruleConditions = new List<CRevElementFilterRuleBase>();
			m_ruleConditions.AddRange(conditions);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// A null condition is stored as is; both check methods skip null entries.
		/// </summary>
		protected CRevANDRuleBase(CRevElementFilterRuleBase condition)
		{
			m_ruleConditions = new List<CRevElementFilterRuleBase>();
			m_ruleConditions.Add(condition);
			GC.KeepAlive(this);
		}

		protected CRevANDRuleBase()
		{
			m_ruleConditions = new List<CRevElementFilterRuleBase>();
		}
	}

	public class CRevANDRule : CRevANDRuleBase
	{
		public CRevANDRule(List<CRevElementFilterRuleBase> cond)
			: base(cond)
		{
		}

		public CRevANDRule(CRevElementFilterRuleBase cond)
			: base(cond)
		{
		}

		public CRevANDRule()
			: base()
		{
		}

		/// <summary>
		/// Stops at the first condition whose allowConnector returns false. With conditions [A,
		/// null, B] and A allowing, the null is skipped and B decides the result.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			CRevElementFilterRuleBase condition = null;

			foreach (CRevElementFilterRuleBase item in m_ruleConditions)
			{
				condition = item;
				if (null == condition)
				{
					continue;
				}

				if (false == condition.allowConnector(con))
				{
					GC.KeepAlive(this);
					return false;
				}			
			}

			return true;
		}

		/// <summary>
		/// Same AND walk as checkConnectorMatch, but calls allowElement on each condition.
		/// </summary>
		protected override bool checkElementMatch(CRevElement revElem)
		{
			CRevElementFilterRuleBase condition = null;

			foreach (CRevElementFilterRuleBase item in m_ruleConditions)
			{
				condition = item;
				if (null == condition)
				{
					continue;
				}

				if (false == condition.allowElement(revElem))
				{
					GC.KeepAlive(this);
					return false;
				}			
			}

			return true;
		}
	}
}
