using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>
        /// Adds the fittings of one routing preference group to the series' fitting data: one
        /// entry per rule whose fitting type exists, with the size range of its first primary
        /// size criterion (mm; the whole range when it has none). False when the type has no
        /// routing preferences.
        /// </summary>
        protected unsafe bool createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType groupType, CQpdFittingDataArray* dataArray, CQpdPipeSeries* pipeSeries)
        {
            if (!isRoutingPreferenceManager())
                return false;

            int ruleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
            for (int i = 0; i < ruleCount; i++)
            {
                RoutingPreferenceRule rule = routingPreferenceRule(groupType, i);
                if (rule == null)
                    continue;
                FamilySymbol fitting = m_curveType.Document.GetElement(rule.MEPPartId) as FamilySymbol;
                if (fitting == null)
                    continue;

                double minSize = 0;
                double maxSize = double.MaxValue;
                for (int c = 0; c < rule.NumberOfCriteria; c++)
                {
                    PrimarySizeCriterion sizeCriterion = rule.GetCriterion(c) as PrimarySizeCriterion;
                    if (sizeCriterion == null)
                        continue;
                    minSize = UnitUtils.ConvertFromInternalUnits(sizeCriterion.MinimumSize, UnitTypeId.Millimeters);
                    maxSize = UnitUtils.ConvertFromInternalUnits(sizeCriterion.MaximumSize, UnitTypeId.Millimeters);
                    break;
                }

                string productId = string.Empty;
                CElementParameters.tryGetValue(fitting, CParamId.MAGI_PRODUCT_ID, ref productId);
                mrvModule.fda_add(dataArray, pipeSeries, (int)groupType, fitting.FamilyName, fitting.Name, productId, minSize, maxSize);
            }
            return true;
        }
    }
}
