using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using OfficeOpenXml.ExcelFileType;
using Welvidor.BelviLix.Common.Element.Element;
using Welvidor.BelviLix.Common.Element.Element.Interface;
using Welvidor.BelviLix.Common.Enums.Element;
using Welvidor.BelviLix.POV;
using Welvidor.BelviLix.Common.Extensions;
using Welvidor.BelviLix.Common.Element.Parameter;
using Welvidor.BelviLix.Common.Element.Parameter.Interface;
using Welvidor.BelviLix.Common.Enums.Parameter;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Helpers that update family symbols and classifications and build a filter matching any
    /// provision.
    /// </summary>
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
        /// Returns a new filter holding the single any-provision rule.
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
