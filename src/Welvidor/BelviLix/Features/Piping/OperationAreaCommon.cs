/*
 * Base for features that gather sprinklers and electrical or data devices and then update each
 * one. FetchElements turns a SelectionRange into an element list. The list comes from an explicit
 * pick, the preselection, the active view, the whole document, or a network or system traced from
 * one picked element. It is then narrowed to the tracked categories and to elements selectable in
 * the active view. UpdateElements runs the subclass's UpdateElement on each element inside one
 * transaction, which is committed only when at least one update succeeds. The categories list,
 * filled in the constructor, is shared by the pick filter, the collectors and the final filter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Enums;
using Welvidor.BelviLix.Common.Geometry.OperationArea;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Features.Piping
{
    public abstract class OperationAreaCommon : FeatureImplementationBase
    {
        /// <summary>
        /// Filled once in the constructor with sprinklers plus every electrical device category. It
        /// drives the view and All collectors, the network pick rule and FilterForCategorAndView.
        /// </summary>
        private readonly List<BuiltInCategory> categories = new List<BuiltInCategory>();

        protected OperationAreaCommon(UIApplication uiApp) : base(uiApp)
        {
            categories.Add(BuiltInCategory.OST_Sprinklers);
            categories.AddRange(CRevCategoryGroupUtils.allElectricalDevices);
        }

        /// <summary>
        /// Never returns null; a null result from any branch becomes an empty list. userCancel is
        /// set only by the Selection and network ranges when nothing is picked. An empty
        /// preselection or empty view therefore returns an empty list with userCancel still false.
        /// </summary>
        public List<Element> FetchElements(SelectionRange range, out bool userCancel)
        {
            userCancel = false;
            List<Element> elems = null;
            MTrace.WriteLine(MTrace.Note, $"Range: {(int)range}");
            if (range == SelectionRange.Selection)
            {
                MTrace.WriteLine(MTrace.Note, "Range: Selection");
                CRevSelection sel = new CRevSelection(UiDocument);
                string msg = CRevString.localStr(22002, "Select elements or ESC to cancel");
                elems = sel.selectElements(true, msg);
                // A null or empty pick is reported as a cancel, not as an empty selection.
                if (elems?.Count > 0)
                {
                    MTrace.WriteLine(MTrace.Note, $"Selected: {elems.Count} elems");
                }
                else
                {
                    MTrace.WriteLine(MTrace.Note, "User canceled.");
                    userCancel = true;
                }
            }
            else if (range == SelectionRange.SelectionPreselected)
            {
                MTrace.WriteLine(MTrace.Note, "Using preselected...");
                elems = UiDocument.Selection.SelectionElements(Document);
                MTrace.WriteLine(MTrace.Note, $"Selected: {elems?.Count()} elems");
            }
            else if (range == SelectionRange.CurrentView)
            {
                MTrace.WriteLine(MTrace.Note, "Range: Current View");
                var view = Document?.ActiveView;
                // Without a valid active view, elems stays null, and the method returns an empty
                // list.
                if (view?.Id != null && view.Id != ElementId.InvalidElementId)
                {
                    MTrace.WriteLine(MTrace.Note, "View: ", ElemId.GetValue(view.Id));
                    elems = ElementIter.ElementInstances(Document, categories, view.Id);
                }
                else
                    MTrace.WriteLine(MTrace.Note, "No active view.");
                MTrace.WriteLine(MTrace.Note, $"View: {elems?.Count} elems");
            }
            else if (range == SelectionRange.Network || range == SelectionRange.SignalPath)
            {
                MTrace.WriteLine(MTrace.Note, "Range: Network");
                // signalPath is true for the Network range. Network therefore goes to
                // ElectricalNetwork or SprinklerNetwork, while SignalPath goes to the
                // system-membership helpers.
                bool signalPath = range == SelectionRange.Network;
                CRevSelection sel = new CRevSelection(UiDocument);
                // Restricting the pick to the tracked categories guarantees the origin is a
                // sprinkler or a device, which the branch below relies on.
                sel.filter.addRule(new CRevCategoryFilterRule(categories));
                Element org = sel.selectElement(false, CRevString.localStr(40224, "Please select the first element"));
                if (org == null)
                {
                    MTrace.WriteLine(MTrace.Note, "User canceled.");
                    userCancel = true;
                }
                else
                {
                    CRevElement relem = new CRevElement(org);
                    // Any origin that is not an electrical or data device is handled as a
                    // sprinkler through its piping connectors.
                    if (relem.isElectricalDevice() || relem.isDataDevice())
                        elems = signalPath ? ElectricalNetwork(relem) : ElectricalSystemsElements(relem);
                    else
                        elems = signalPath ? SprinklerNetwork(relem) : SprinklerSystemElements(relem);
                }
            }
            else if (range == SelectionRange.All)
            {
                MTrace.WriteLine(MTrace.Note, "Range: All");
                elems = ElementIter.ElementInstances(Document, categories);
            }
            MTrace.WriteLine(MTrace.Note, $"elems: {elems?.Count}");
            // Tracing helpers can return elements outside the tracked categories or not visible in
            // the view, so the final filter runs on every non-empty result.
            if (elems?.Count > 0)
            {
                elems = FilterForCategorAndView(elems);
            }
            MTrace.WriteLine(MTrace.Note, "Complete.");
            return elems ?? new List<Element>();
        }

        /// <summary>
        /// A null list is treated as empty. The return value counts elements whose UpdateElement
        /// returned true. For example, 5 elements with 2 failures return 3 and commit, while 0
        /// successes leave the transaction uncommitted when the using block ends, so Revit rolls it
        /// back.
        /// </summary>
        public virtual int UpdateElements(List<Element> elems)
        {
            elems ??= new List<Element>();
            MTrace.WriteLine(MTrace.Note, "elems: %d", elems.Count);
            int ncnt = 0;

            MTrace.WriteLine(MTrace.Note, "Starting transaction...");
            using (var t = new Transaction(Document, "Updating elements"))
            {
                t.Start();
                MTrace.WriteLine(MTrace.Note, "Processing elements...");
                foreach (Element elem in elems)
                {
                    // Null entries are skipped and are not counted as failures.
                    if (elem == null)
                        continue;
                    // A failed element is skipped rather than aborting the loop, so the remaining
                    // elements are still processed.
                    if (!UpdateElement(elem))
                    {
                        MTrace.WriteLine(MTrace.Note, "updateElement failed.");
                        continue;
                    }
                    ncnt++;
                }
                if (ncnt > 0)
                {
                    MTrace.WriteLine(MTrace.Note, "Committing transaction...");
                    t.Commit();
                }
            }
            MTrace.WriteLine(MTrace.Note, "Complete.");
            return ncnt;
        }
        #region Utils

        /// <summary>
        /// Throws ArgumentException for a null element. Only piping connectors are tested, so the
        /// list holds at most one domain. An element with piping connectors yields DomainPiping,
        /// and one without yields DomainUndefined.
        /// </summary>
        protected static Domain GetDomainForElement(CRevElement elem)
        {
            if (elem == null)
            {
                MTrace.WriteLine(MTrace.Error, "elem is null.");
                throw new ArgumentException("elem is null");
            }
            List<Domain> domains = new List<Domain>();
            if (elem.endConnectors.hasDomain(Domain.DomainPiping))
            {
                MTrace.WriteLine(MTrace.Note, "domain: Piping");
                domains.Add(Domain.DomainPiping);
            }
            MTrace.WriteLine(MTrace.Note, $"domains: {domains.Count}");
            if (0 >= domains.Count)
            {
                MTrace.WriteLine(MTrace.Note, "No domains.");
                return Domain.DomainUndefined;
            }
            else if (domains.Count == 1)
            {
                MTrace.WriteLine(MTrace.Note, "One domain.");
                return domains[0];
            }
            else
            {
                MTrace.WriteLine(MTrace.Note, "Many domains.");
                List<MEPSystem> systems = new List<MEPSystem>();
                foreach (var dom in domains)
                {
                    var lst = elem.endConnectors.get_domainSystems(dom);
                    if (lst != null)
                        systems.AddRange(lst);
                }
                MTrace.WriteLine(MTrace.Note, $"systems: {systems.Count}");
                // When several systems apply, the user chooses one. A cancel, or a chosen system
                // that is not a PipingSystem, yields DomainUndefined, which callers treat as a
                // stop.
                MEPSystem msys = CRevUtil.askElement(new List<MEPSystem>(), systems, CRevString.localStr(22618, "Ambiguous route, select system to proceed."));
                if (msys == null)
                {
                    MTrace.WriteLine(MTrace.Note, "User canceled.");
                    return Domain.DomainUndefined;
                }
                MTrace.WriteLine(MTrace.Note, $"system (id: {ElemId.GetValue(msys.Id)})");
                Domain elemDomain = Domain.DomainUndefined;
                if (msys is PipingSystem)
                {
                    MTrace.WriteLine(MTrace.Note, "domain: Piping");
                    elemDomain = Domain.DomainPiping;
                }
                MTrace.WriteLine(MTrace.Note, $"domain: {(int)elemDomain}");
                MTrace.WriteLine(MTrace.Note, "Complete.");
                return elemDomain;
            }
        }

        /// <summary>
        /// Picks the operation-area provider by element kind: the sprinkler category takes
        /// precedence, devices get the electrical provider, and anything else returns null, which
        /// callers must handle.
        /// </summary>
        protected IOperationAreaArrangementProvider SelectOpAFetcher(CRevElement elem)
        {
            {
                if (elem.element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_Sprinklers)
                    return SprinklerOperAreaArrangementProvider.Default;
                else if (elem.isElectricalDevice() || elem.isDataDevice())
                    return ElectricalOperationAreaArrangementProvider.Default;
                else
                    return null;
            }
        }
        #endregion
        #region NetworkEquipmentUpdate

        /// <summary>
        /// Returns null when no piping domain is found or the user cancels the system choice, and
        /// FetchElements then returns an empty list. The traced network can list an element more
        /// than once, so the result is deduplicated.
        /// </summary>
        private List<Element> SprinklerNetwork(CRevElement relem)
        {
            MTrace.WriteLine(MTrace.Note, $"elem: (cat: {relem.element.Category.Id.GetCategoryValue()}, id: {relem.Id64})");
            Domain domain = GetDomainForElement(relem);
            MTrace.WriteLine(MTrace.Note, $"domain: {(int)domain}");
            if (domain == Domain.DomainUndefined)
            {
                MTrace.WriteLine(MTrace.Note, "Unknown domain or user canceled.");
                return null;
            }
            CRevNetWorkBuilderNew relNetBuilder = new CRevNetWorkBuilderNew();
            CRevNetworkNew net = relNetBuilder.buildNetwork(relem, domain, 2);
            if (net?.elements != null)
            {
                MTrace.WriteLine(MTrace.Note, $"Selected: {net.elements.Count} elems");
                return net.elements.Distinct(new ElementEqualityComparer()).ToList();
            }
            else
                return null;
        }

        /// <summary>
        /// Collects the members of the piping system the picked sprinkler belongs to. A sprinkler
        /// with no piping connector returns null. The system found through the ref argument is not
        /// used further.
        /// </summary>
        private List<Element> SprinklerSystemElements(CRevElement relem)
        {
            MTrace.WriteLine(MTrace.Note, $"elem: (cat: {relem.element.Category.Id.GetCategoryValue()}, id: {relem.Id64})");
            List<Domain> domains = new List<Domain>();
            if (relem.endConnectors.hasDomain(Domain.DomainPiping))
                domains.Add(Domain.DomainPiping);
            if (0 >= domains.Count)
            {
                MTrace.WriteLine(MTrace.Error, "No domains.");
                return null;
            }
            MTrace.WriteLine(MTrace.Note, $"Selecting... (domains: {domains.Count})");
            MEPSystem msys = null;
            List<Element> elems = CRevSystem.elementsBySystem(relem.element, domains, ref msys) ?? new List<Element>();
            if (elems == null)
                return null;
            return elems.Distinct(new ElementEqualityComparer()).ToList();
        }
        
        /// <summary>
        /// Gathers every element of every electrical system on the device's MEP model. An element
        /// on two circuits appears twice after SelectMany, which is why the result is deduplicated.
        /// </summary>
        private List<Element> ElectricalNetwork(CRevElement relem)
        {
            IEnumerable<ElectricalSystem> circuits = ElectricalUtils.GetAllElectricalSystems(relem?.famInstance?.MEPModel);
            IEnumerable<Element> elems = circuits?.Cast<ElectricalSystem>().SelectMany<ElectricalSystem, Element>(delegate (ElectricalSystem circuit)
            {
                return circuit.Elements.Cast<Element>();
            });
            if (elems == null)
                return null;
            return elems.Distinct(new ElementEqualityComparer()).ToList();
        }

        /// <summary>
        /// Uses the device's shared electrical code parameter and returns every electrical device
        /// in the document that carries the same code. A device without that parameter value
        /// returns null.
        /// </summary>
        private List<Element> ElectricalSystemsElements(CRevElement relem)
        {
            string code = string.Empty;
            if (relem.Parameters.tryGetValue(CSharedParamId.ElectricalCode, ref code))
            {
                List<Element> elems = CRevSystem.elementsByElectricalSystemCode(relem.element.Document, code, CRevCategoryGroupUtils.allElectricalDevices);
                if (elems == null)
                    return null;
                return elems.Distinct(new ElementEqualityComparer()).ToList();
            }
            return null;
        }
        #endregion

        #region Utils
        /// <summary>
        /// Re-collects the given ids and keeps only those in the tracked categories that are also
        /// selectable in the active view. Traced elements of other categories or hidden ones are
        /// dropped here.
        /// </summary>
        private List<Element> FilterForCategorAndView(List<Element> elems)
        {
            var ids = elems.Select(e => e.Id);
            FilteredElementCollector removeUnnecessaryOnes = new FilteredElementCollector(Document, ids.ToList());
            // WherePasses applies each filter to this same collector, so the chained calls narrow
            // removeUnnecessaryOnes itself before ToElements runs.
            removeUnnecessaryOnes
                .WherePasses(new ElementMulticategoryFilter(categories))
                .WherePasses(new SelectableInViewFilter(Document, Document.ActiveView?.Id));
            return removeUnnecessaryOnes.ToElements().ToList();
        }
        #endregion

        /// <summary>
        /// Called by UpdateElements for each non-null element while its transaction is open.
        /// Returning true counts the element as updated and allows the commit.
        /// </summary>
        public abstract bool UpdateElement(Element elem);
        public abstract string TransactionName { get; }
    }
}
