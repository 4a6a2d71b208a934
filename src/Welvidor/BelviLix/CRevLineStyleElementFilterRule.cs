/*
 * Filter rule that matches curve elements by line style name. The names are stored as conditions
 * by the base rule. An element passes when it is a CurveElement whose line style name equals one
 * of the names exactly, using a case-sensitive comparison. Connectors always pass, and with no
 * names configured every element passes.
 */
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevLineStyleElementFilterRule : CRevElementModelAndLineStyleFilterRule
	{
        public CRevLineStyleElementFilterRule(String name) : base(name) { }
        public CRevLineStyleElementFilterRule() : base() { }

        protected override bool checkConnectorMatch(CRevConnector con)
        {
            const bool fYes = true;
            return fYes;
        }

        protected override bool checkElementMatch(CRevElement revElem)
        {
            if (m_ruleConditions.Count == 0)
            {
                GC.KeepAlive(this);
                return true;
            }

            // Once names are configured, anything that is not a curve element is rejected.
            CurveElement el = revElem.ApiElement as CurveElement;

            if (null == el)
            {
                GC.KeepAlive(this);
                return false;
            }
            
            foreach (String nm in m_ruleConditions)
            {
                if (String.Equals(nm, el.LineStyle.Name))
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }
    }
}
