/*
 * Static entry points that pass 2D symbol and classification updates for a document on to CFamily.
 * They also build a provision filter. Every call to the two getters creates new rule and filter
 * objects, so callers never share an instance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.POV;

namespace Welvidor.BelviLix
{
    public static class CRevPOVExt
    {
        public static void update2DSymbols(Document doc)
        {
            CFamily.updateSymbolsToProject(doc);
        }

        public static void updateClassifications(Document doc)
        {
            CFamily.updateClassificationToProject(doc);
        }

        public static CRevElementFilterRuleBase getProvisionRule()
        {
            CRevElementFilterRuleBase ret = new CAnyProvisionFilterRule();
            return ret;
        }

        /// <summary>
        /// The filter holds exactly one rule, a CAnyProvisionFilterRule.
        /// </summary>
        public static CRevElementFilter getProvisionFilter()
        {
            CRevElementFilter ret = null;
            ret = new CRevElementFilter();
            ret.addRule(getProvisionRule());
            return ret;
        }
    }
}
