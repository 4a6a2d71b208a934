/*
 * Builds a CRevSelection with a category rule and the optional SpecialFilter. It then fills
 * Elements by one of three paths chosen by the range: filtering every instance of the categories,
 * reading the preselection, or looping over branch picks. The result is reduced to unique element
 * ids, and SelectElements reports whether anything was found.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MagiQpdSrv;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Calculation
{
    /// <summary>
    /// Gathers the elements a calculation works on: the preselection, the whole model, or the
    /// branches the user picks (one is enough with OneBranchEnough, else until a pick is
    /// cancelled); only the given categories, minus what SpecialFilter turns away.
    /// </summary>
    public class ElementSelector
    {
        private readonly UIApplication m_uiApp;
        private readonly List<BuiltInCategory> m_categories;

        public ElementSelector(UIApplication uiApp, List<BuiltInCategory> categories, RangeType range)
        {
            m_uiApp = uiApp;
            m_categories = categories;
            Range = range;
        }

        public RangeType Range { get; set; }

        public bool OneBranchEnough { get; set; }

        public CRevElementFilterRuleBase SpecialFilter { get; set; }

        public List<Element> Elements { get; private set; } = new List<Element>();

        public void CheckPreselection(List<Element> elements)
        {
            using (CRevSelection selection = newSelection(m_categories))
            {
                selection.checkPreSelection(elements);
            }
        }

        public bool SelectElements(disciplineId discipline, List<BuiltInCategory> categories, RangeType range)
        {
            // Each call overwrites Range, so it holds the last requested range rather than the
            // constructor's value.
            Range = range;
            UIDocument uiDoc = m_uiApp.ActiveUIDocument;
            List<Element> found = new List<Element>();
            using (CRevSelection selection = newSelection(categories))
            {
                if (range == RangeType.All)
                {
                    found = selection.filter.filterElements(ElementIter.ElementInstances(uiDoc.Document, categories));
                }
                else if (range == RangeType.PreSelected)
                {
                    // found starts empty here; its contents come only from checkPreSelection, and
                    // no filterElements call follows in this path.
                    selection.checkPreSelection(found);
                }
                else
                {
                    // DISCIPLINE_PIPING picks piping branches, DISCIPLINE_DUCT picks ventilation
                    // branches, and any other discipline picks with none.
                    disciplineId pickDiscipline = discipline == disciplineId.DISCIPLINE_PIPING ? disciplineId.piping
                        : discipline == disciplineId.DISCIPLINE_DUCT ? disciplineId.ventilation : disciplineId.none;
                    List<Element> branch;
                    // Runs at least once; without OneBranchEnough it continues until a pick
                    // returns an empty branch.
                    do
                    {
                        branch = selection.pickBranchDuctOrPipe(pickDiscipline);
                        // Elements with no category, or with a category outside the list, are
                        // dropped before the shared filter runs.
                        found.AddRange(branch.Where(e => e.Category != null && categories.Contains((BuiltInCategory)e.Category.Id.GetValue())));
                    }
                    while (!OneBranchEnough && branch.Count > 0);
                    found = selection.filter.filterElements(found);
                }
            }
            // An element found twice, for example on two picked branches, is kept once, as its
            // first occurrence.
            Elements = found.GroupBy(e => e.Id).Select(g => g.First()).ToList();
            return Elements.Count > 0;
        }

        private CRevSelection newSelection(List<BuiltInCategory> categories)
        {
            CRevSelection selection = new CRevSelection(m_uiApp.ActiveUIDocument);
            selection.filter.addRule(new CRevCategoryFilterRule(categories));
            if (SpecialFilter != null)
                selection.filter.addRule(SpecialFilter);
            return selection;
        }
    }
}
