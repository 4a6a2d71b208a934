using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSchematicShowHideLink
    {
        /// <summary>
        /// Marks the linked (or unlinked) schematic symbols and model elements of the active view
        /// in the given colour, through a view filter of the given name on their is-linked
        /// parameter. The filter is made on first use and reused after. False when the view
        /// holds no element carrying the parameter.
        /// </summary>
        private bool Linkage(Color color, string filterName, bool linked)
        {
            Element sample = ElementOnView();
            Parameter isLinked = sample?.LookupParameter(CRevSharedParam.BELVILIX_SCHEMA_IS_LINKED);
            if (isLinked == null)
                return false;

            List<ElementId> categories = new List<ElementId>();
            foreach (BuiltInCategory cat in CRevSchematicUtils.schemaCategories)
                categories.Add(new ElementId(cat));
            foreach (BuiltInCategory cat in CRevSchematicUtils.modelCategories)
            {
                ElementId catId = new ElementId(cat);
                if (!categories.Contains(catId))
                    categories.Add(catId);
            }

            using (Transaction trans = new Transaction(m_uiDocument.Document, filterName))
            {
                trans.Start();
                bool filterExist;
                ParameterFilterElement pfe = LinkFiltering(m_uiDocument.ActiveView.GetFilters(), filterName, categories, out filterExist);
                List<FilterRule> rules = new List<FilterRule>();
                rules.Add(ParameterFilterRuleFactory.CreateEqualsRule(isLinked.Id, linked ? 1 : 0));
                pfe.SetElementFilter(CreateElementFilterAndFromFilterRules(rules));
                SetFilterColor(pfe.Id, filterExist, color);
                trans.Commit();
            }
            return true;
        }
    }
}
