using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection
    {
        static readonly List<long> sm_ductBranchStarts = new List<long> { (long)BuiltInCategory.OST_DuctFitting, (long)BuiltInCategory.OST_DuctCurves, (long)BuiltInCategory.OST_FlexDuctCurves, (long)BuiltInCategory.OST_MechanicalEquipment };
        static readonly List<long> sm_ductBranchParts = new List<long> { (long)BuiltInCategory.OST_DuctCurves, (long)BuiltInCategory.OST_DuctFitting, (long)BuiltInCategory.OST_DuctAccessory, (long)BuiltInCategory.OST_FlexDuctCurves, (long)BuiltInCategory.OST_DuctTerminal };
        static readonly List<long> sm_pipeBranchStarts = new List<long> { (long)BuiltInCategory.OST_PipeFitting, (long)BuiltInCategory.OST_PipeCurves, (long)BuiltInCategory.OST_FlexPipeCurves, (long)BuiltInCategory.OST_MechanicalEquipment };
        static readonly List<long> sm_pipeBranchParts = new List<long> { (long)BuiltInCategory.OST_PipeCurves, (long)BuiltInCategory.OST_PipeFitting, (long)BuiltInCategory.OST_PipeAccessory, (long)BuiltInCategory.OST_FlexPipeCurves, (long)BuiltInCategory.OST_PlumbingFixtures, (long)BuiltInCategory.OST_Sprinklers };

        public List<Element> selectDuctBranch(Element preSelected)
        {
            return pickBranch(sm_ductBranchStarts, sm_ductBranchParts, CRevString.localStr(22538, "Select fitting or open duct"), null, CRevString.localStr(22528, "Select duct from network"), preSelected);
        }

        /// <summary>
        /// A branch's start: the fitting (or open part) where it leaves, and the part of the branch
        /// that gives its direction, as the network builder takes them. The start is the
        /// pre-selected element when given. Null when a pick is cancelled.
        /// </summary>
        protected List<Element> pickBranch(List<long> cats1, List<long> cats2, string tip1, string note1, string tip2, Element preSelected)
        {
            Element start = preSelected ?? pickInCategories(cats1, string.IsNullOrEmpty(note1) ? tip1 : tip1 + " " + note1);
            if (start == null)
                return null;
            Element part = pickInCategories(cats2, tip2);
            if (part == null)
                return null;
            List<Element> branch = new List<Element> { start };
            if (part.Id != start.Id)
                branch.Add(part);
            return branch;
        }

        /// <summary>
        /// A pipe branch (see pickBranch). system gives back the system classification of the
        /// picked branch part.
        /// </summary>
        protected List<Element> pickPipeBranch(ref int system, bool enoughInformation, Element preSelected)
        {
            List<Element> branch = pickBranch(sm_pipeBranchStarts, sm_pipeBranchParts, CRevString.localStr(22546, "Select fitting or open pipe"), null, CRevString.localStr(22532, "Select pipe from network"), preSelected);
            if (branch != null)
                system = (int)systemClassificationOf(branch[branch.Count - 1]);
            return branch;
        }

        /// <summary>
        /// Picks the supply branch and, unless one is enough, the return branch; each goes to the
        /// list its system classification names (a branch of no return system counts as supply).
        /// The pre-selected elements start the picks in turn.
        /// </summary>
        public bool selectHeatingPipeBranch(ref List<Element> supplyList, ref List<Element> returnList, List<Element> preSelection, bool oneBranchEnough)
        {
            int picks = oneBranchEnough ? 1 : 2;
            for (int i = 0; i < picks; ++i)
            {
                int system = 0;
                List<Element> branch = pickPipeBranch(ref system, false, preSelection != null && preSelection.Count > i ? preSelection[i] : null);
                if (branch == null)
                    break;
                if (system == (int)MEPSystemClassification.ReturnHydronic && returnList == null)
                    returnList = branch;
                else if (supplyList == null)
                    supplyList = branch;
                else
                    returnList = branch;
            }
            return supplyList != null;
        }

        /// <summary>
        /// Picks water branches until a branch of each kind in the network is known (see
        /// isEnoughDataForWaterPipeBranch); each goes to the list its system classification names.
        /// The pre-selected elements start the picks in turn.
        /// </summary>
        public bool selectWaterPipeBranch(ref List<Element> coldList, ref List<Element> hotzList, ref List<Element> fireList, List<Element> preSelection)
        {
            List<int> systems = new List<int>();
            for (int i = 0; i < 3; ++i)
            {
                int system = 0;
                List<Element> branch = pickPipeBranch(ref system, false, preSelection != null && preSelection.Count > i ? preSelection[i] : null);
                if (branch == null)
                    break;
                systems.Add(system);
                if (system == (int)MEPSystemClassification.DomesticHotWater)
                    hotzList = branch;
                else if (system >= (int)MEPSystemClassification.FireProtectWet && system <= (int)MEPSystemClassification.FireProtectOther)
                    fireList = branch;
                else
                    coldList = branch;
                if (isEnoughDataForWaterPipeBranch(systems, false))
                    break;
            }
            return coldList != null || hotzList != null || fireList != null;
        }

        /// <summary>
        /// A point, then a second point giving the direction from the first; the first is taken as
        /// given when there is one. Null when a pick is cancelled.
        /// </summary>
        public static PointAndDir selectPointAndDirection(UIDocument uiDocument, XYZ point, string pointTipText, string dirTipText)
        {
            if (point == null)
                point = selectPoint(uiDocument, pointTipText);
            if (point == null)
                return null;
            XYZ dirPoint = selectPoint(uiDocument, dirTipText);
            if (dirPoint == null || dirPoint.IsAlmostEqualTo(point))
                return null;
            return new PointAndDir(point, (dirPoint - point).Normalize());
        }

        private Element pickInCategories(List<long> categories, string tip)
        {
            CRevElementFilter oldFilter = filter;
            filter = new CRevElementFilter(m_uiDocument.Document);
            filter.combineFilter(oldFilter);
            filter.addRule(new CRevCategoryFilterRule(categories.Select(c => (BuiltInCategory)c).ToList()));
            try
            {
                return selectElement(false, tip);
            }
            finally
            {
                filter = oldFilter;
            }
        }

        private static MEPSystemClassification systemClassificationOf(Element element)
        {
            CRevConnectorSet connectors = new CRevElement(element).endConnectors;
            return connectors != null && connectors.size > 0 ? connectors.op_Subscript(0).SystemClassification() : MEPSystemClassification.UndefinedSystemClassification;
        }
    }
}
