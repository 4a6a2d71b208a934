using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using CQpd;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        /// <summary>
        /// Thickness of the insulation series on this element: the thickness of its own insulation
        /// when that is of the series, otherwise the thickness the series has elsewhere in the
        /// model (the first insulation of that type found); 0 when the series is not used.
        /// </summary>
        public double findInsulationThicknessFor(string insulationSeries)
        {
            if (string.IsNullOrEmpty(insulationSeries) || !canHaveInsulation())
                return 0.0;
            ElementId typeId = insulationTypeElementId(insulationSeries);
            if (typeId == ElementId.InvalidElementId)
                return 0.0;
            if (findInsulation() && m_insulationInstance.GetTypeId() == typeId)
                return m_insulationInstance.Thickness;
            BuiltInCategory cat = canHaveDuctInsulation() ? BuiltInCategory.OST_DuctInsulations : BuiltInCategory.OST_PipeInsulations;
            InsulationLiningBase used = new FilteredElementCollector(OwnerDocument).OfCategory(cat).WhereElementIsNotElementType()
                .OfType<InsulationLiningBase>().FirstOrDefault(i => i.GetTypeId() == typeId);
            return used != null ? used.Thickness : 0.0;
        }

        /// <summary>Whether the element's product family has family types of the part class in the project.</summary>
        public bool existsInPartClass(partClassId partClass)
        {
            string familyId = productFamilyId;
            if (string.IsNullOrEmpty(familyId))
                return false;
            return CRevElementIter.familySymbolsByFamilyId(OwnerDocument, (BuiltInCategory)category64, familyId, (int)partClass).Count > 0;
        }

        /// <summary>
        /// Whether a fitting of the part type and product family is one of the fittings the
        /// curve's type routes with (its routing preference rules).
        /// </summary>
        private static bool isFittingInCurveSeries(CRevDocument document, int qpdPartType, string familyId, CRevCurveElement curve)
        {
            CRevCurveType curveType = curve.curveType;
            if (curveType == null || string.IsNullOrEmpty(familyId))
                return false;
            var fittings = new List<FamilySymbol>();
            foreach (RoutingPreferenceRuleGroupType group in Enum.GetValues(typeof(RoutingPreferenceRuleGroupType)))
            {
                foreach (RoutingPreferenceRule rule in curveType.routingPreferenceRules(group))
                {
                    if (document.document.GetElement(rule.MEPPartId) is FamilySymbol symbol)
                        fittings.Add(symbol);
                }
            }
            return CRevElementIter.familySymbolsByFamilyId(fittings, familyId, qpdPartType).Count > 0;
        }

        /// <summary>The element's id as the product database keeps it: its id across documents, or within this one.</summary>
        public virtual string qpdObjectId(bool global)
        {
            return ApiElement.GetObjectId(global ? ObjectIdScope.Global : ObjectIdScope.DbId).ToString();
        }
    }
}
