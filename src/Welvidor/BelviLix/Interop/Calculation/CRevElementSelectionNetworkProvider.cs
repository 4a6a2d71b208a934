/*
 * For the ventilation discipline, collects the user's duct parts (duct curves, duct fittings and
 * flex ducts) and wraps them in a CRevNetworkNew. tryGetNetwork passes to tryGetDuctPreSelNetwork,
 * which calls ductSelectionElements either in preselection-only mode or in prompting mode, as
 * preSelectionOnly says, and fills a new network only when at least one element comes back.
 * checkValidPreSelection uses the same helper, always in preselection-only mode, to report whether
 * usable elements are already selected. Every other discipline throws NotImplementedException
 * instead of returning false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevElementSelectionNetworkProvider : CRevUiSelectionNetworkProvider
    {
        public CRevElementSelectionNetworkProvider(UIDocument uidoc, CalculationDiscipline discipline)
            : base(uidoc, discipline)
        {
            // Defaults to prompting the user; set preSelectionOnly to true before tryGetNetwork to
            // use only what is already selected.
            preSelectionOnly = false;
        }

        public bool preSelectionOnly { get; set; }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool tryGetNetwork(ref CRevNetworkNew network)
        {
            // Only Ventilation is handled; other disciplines throw, so callers must expect an
            // exception rather than a false result.
            switch (m_discipline)
            {
                case CalculationDiscipline.Ventilation:
                    return tryGetDuctPreSelNetwork(ref network);
                default:
                    throw new NotImplementedException("Discipline support not implemented.");
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool checkValidPreSelection()
        {
            var bRes = default(Boolean);
            List<Element> preSelList = null;

            switch (m_discipline)
            {
                case CalculationDiscipline.Ventilation:
                    // Always passes true, ignoring preSelectionOnly, so this check reads the
                    // current selection and never prompts.
                    preSelList = ductSelectionElements(true);
                    break;
                default:
                    throw new System.NotImplementedException("Discipline support not implemented.");
            }
            // A null or empty list gives false.
            bRes = preSelList != null && preSelList.Count > 0;
            GC.KeepAlive(this);
            return bRes;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool tryGetDuctPreSelNetwork(ref CRevNetworkNew network)
        {
            List<Element> preSelList = null;
            // Cleared first so that every false return leaves the caller's network null.
            network = null;

            preSelList = ductSelectionElements(preSelectionOnly);

            if (preSelList == null || preSelList.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }

            // The network is created only here, once the selection is known to be non-empty, and
            // receives the selected elements through addElementRange.
            network = new CRevNetworkNew();
            network.addElementRange(preSelList);
            GC.KeepAlive(this);
            return true;
        }

        private List<Element> ductSelectionElements([MarshalAs(UnmanagedType.U1)] bool preSelOnly)
        {
            CRevCategoryFilterRule rule;
            CRevSelection selection;

            var result = new List<Element>();

            // The category rule limits selectable elements to three duct categories; anything else
            // is rejected by the selection filter.
            rule = new CRevCategoryFilterRule();
            rule.addCondition(BuiltInCategory.OST_DuctCurves);
            rule.addCondition(BuiltInCategory.OST_DuctFitting);
            rule.addCondition(BuiltInCategory.OST_FlexDuctCurves);

            selection = null;

            try
            {
                selection = new CRevSelection(m_uidoc);
                selection.filter.addRule(rule);
                selection.statusBarTip = CRevString.localStr(49616, "Select duct part.");
                if (preSelOnly)
                {
                    // checkPreSelection fills the existing empty list in place, whereas
                    // selectElements returns a new list that replaces it.
                    selection.checkPreSelection(result);
                }
                else
                {
                    result = selection.selectElements(true);
                }

                GC.KeepAlive(this);
                return result;
            }
            finally
            {
                // The selection is disposed even when picking throws.
                if (selection != null)
                {
                    selection.Dispose();
                }
            }
        }
    }
}
