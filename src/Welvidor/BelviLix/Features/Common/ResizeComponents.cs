/*
 * Resizes duct or pipe accessories in a Revit document so that each product size follows the curve
 * it is connected to. Do takes elements from the preselection or, after the options window, from a
 * user selection. Resize wraps them as product elements with calculation data and runs each
 * through AddForResizing, whose chain of checks queues accepted elements in the pipe or duct
 * resizer. The queued elements are resized in one custom transaction inside a transaction group,
 * and a progress bar is shared throughout. The resizers, the checks and the error handling all
 * write into one result collection, which is shown as a report at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Calculation;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.RevitAPI.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.ViewModels;
using MagiQpdSrv;

namespace Welvidor.BelviLix.Features.Common {   
    public class ResizeComponents : GuiFeatureImplementationBase {
        /// <summary>
        /// Created once per load of the class, so every instance reports the same identifier
        /// through MainVMIdentifier.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();

        private ComponentResizer ductResizer;
        private ComponentResizer pipeResizer;
        /// <summary>
        /// Passed to both resizers at construction, so their messages and the messages from the
        /// checks here end up in one report; on failure it is cleared so that only the failure
        /// warning remains.
        /// </summary>
        private CRevOperationResult results;
        private CRevComponentSizeSolver sizeSolver;

        /// <summary>
        /// Set to Selection by the constructor, reset to All by Do, and replaced by the options
        /// window when that window is confirmed; it is read only when the user selects elements.
        /// </summary>
        private RangeType range;
        /// <summary>
        /// Read by HandleLocks; stays false unless a confirmed options window turns it on.
        /// </summary>
        private bool automaticUnlocking;
        private disciplineId discipline;
        private List<BuiltInCategory> categories;
        /// <summary>
        /// Part class ids excluded from selection through an inverted filter; the list is filled
        /// only for piping.
        /// </summary>
        private List<int> ignoredPartClasses;
        /// <summary>
        /// Shared with both resizers; Resize() starts it with the total number of queued elements.
        /// </summary>
        private CRevThreadedProgressBar progressBar;

        public ResizeComponents(bool isPiping, UIApplication uiApp) : base(uiApp) {
            results = new CRevOperationResult();
            sizeSolver = new CRevComponentSizeSolver(Document);
            this.automaticUnlocking = false;
            this.range = RangeType.Selection;
            this.discipline = isPiping ? disciplineId.DISCIPLINE_PIPING : disciplineId.DISCIPLINE_DUCT;
            this.categories = new List<BuiltInCategory>();
            this.ignoredPartClasses = new List<int>();
            this.progressBar = new CRevThreadedProgressBar();
            
            ductResizer = new DuctComponentResizer(Document, results, progressBar);
            pipeResizer = new PipeComponentResizer(Document, results, progressBar);

            // Must run after discipline is set, because the discipline decides which category and
            // which excluded part classes are added.
            UpdateCategoriesAndPartClasses();
        }

        public override string MainVMIdentifier => ResizeComponents.VmId;

        public override bool Do() {
            // Reset on every call, so a range chosen in an earlier run is not reused unless the
            // options window sets it again.
            this.range = RangeType.All;

            ElementSelector selector = new ElementSelector(UiApplication, categories, RangeType.All);
            selector.OneBranchEnough = true;
            // The filter is inverted so that matching part classes are left out; it is skipped
            // when there is nothing to exclude, which is the duct case.
            if(ignoredPartClasses.Count > 0) {
                selector.SpecialFilter = new CRevPartClassFilterRule(ignoredPartClasses);
                selector.SpecialFilter.inversed = true;
            }

            List<Element> selectedElements = new List<Element>();
            // When the preselection yields elements the options window is not shown, and
            // automaticUnlocking keeps its current value, which is false for a new instance.
            selector.CheckPreselection(selectedElements);
            if(selectedElements.Count == 0) {
                if(this.GetUserOptions()) {
                    // If the selection is not completed, selectedElements stays empty and Do
                    // returns false.
                    if(selector.SelectElements(this.discipline, this.categories, this.range)) {
                        selectedElements = selector.Elements;
                    }
                }
                else {
                    return false;
                }
            }

            bool done = false;
            if(selectedElements != null && selectedElements.Count > 0) {
                done = this.Resize(selectedElements);
            }

            return done;
        }

        /// <summary>
        /// Returns true only when at least one element was queued and the transaction group reached
        /// Committed; elements that are not accessories are dropped before any check runs.
        /// </summary>
        public bool Resize(List<Element> elems) {
            bool resized = false;
            List<CRevProductElement> components = new List<CRevProductElement>();
            elems.ForEach(item => {
                this.GetComponentData(components, item);
            });

            if(components.Count > 0) {
                string tName = CRevString.localStr(75602, "Resize Components");
                CRevResolveError resolveErrorMode = new CRevResolveError();

                // Stays Uninitialized unless the resizers report success and the group is
                // assimilated; the check below uses it to choose between the failure message and
                // CheckResults.
                TransactionStatus groupStatus = TransactionStatus.Uninitialized;
                // Assimilating the group merges its inner transaction into a single undo entry in
                // Revit.
                using(TransactionGroup tGroup = new TransactionGroup(Document, tName)) {
                    tGroup.Start();
                    using(CRevCustomTransaction updateTransact = new CRevCustomTransaction(resolveErrorMode, Document, tName)) {
                        try {
                            updateTransact.silentMode = true;
                            updateTransact.Start();

                            // Queuing runs inside the started transaction because HandleLocks may
                            // set sizeLock to 0 here.
                            components.ForEach(item => {
                                AddForResizing(item);
                            });

                            // When Resize() returns false, neither the transaction nor the group
                            // is committed, and groupStatus keeps its initial value.
                            if(this.Resize()) {
                                updateTransact.Commit();
                                groupStatus = tGroup.Assimilate();
                            }

                            // The failure branch applies only when something was queued; if every
                            // element was rejected, the rejection messages stay in the report.
                            if(pipeResizer.Count > 0 || ductResizer.Count > 0) {
                                if(groupStatus != TransactionStatus.Committed) {
                                    // Per-element messages are discarded so that the report shows
                                    // the single failure warning.
                                    results.Clear();
                                    results.addResultMessage(CRevString.localStr(75620, "Sizing failed."),
                                        75620,
                                        CRevResultMessage.ResultType.Warning);
                                    MTrace.WriteLine(MTrace.Note, "ResizeComponents/Resize: Commit failed");
                                }
                                else {
                                    resized = true;
                                    pipeResizer.CheckResults();
                                    ductResizer.CheckResults();
                                }
                            }
                        }

                        catch(Exception e) {
                            // Any exception replaces all collected messages with one
                            // internal-error warning; resized keeps the value it already had.
                            results.Clear();
                            results.addResultMessage(CRevString.localStr(75625, "Sizing failed. Internal error"),
                                75625,
                                CRevResultMessage.ResultType.Warning);
                            MTrace.WriteLine(MTrace.Note, "ResizeComponents/Resize: Exception: " + e.Message);
                        }
                    }
                }

                // The report opens whenever there is any message, including info-only ones such as
                // "No resizing needed".
                if(results.Count > 0) {
                    CRevResultReportView.show(UiApplication, results);
                }
            }
            return resized;
        }

        /// <summary>
        /// The checks run in a fixed order: dimension driven, solver support, matching connector
        /// system types or an accepted access panel, edit permission, a resolvable reference curve
        /// and size, a changed product, then the size lock. The method returns true only at the
        /// point where the element is queued. Each rejection writes a trace line, and some
        /// rejections also add a user message.
        /// </summary>
        private bool AddForResizing(CRevProductElement elem) {
            if(elem != null) {
                int partClass = (int)elem.product.classification.partClassId;
                bool acceptedAccessPanel = false;
                if(this.IsDimensionDriven(partClass, elem, out acceptedAccessPanel)) {
                    CRevComponent comp = elem.product as CRevComponent;
                    // The cast only confirms that the product is a CRevComponent; the variable is
                    // not used further.
                    if(comp != null && sizeSolver.supportsMCSizing(elem)) {
                        // An access panel accepted by IsDimensionDriven skips the system type
                        // check.
                        if(acceptedAccessPanel || this.HasTwoSameConnectors(elem)) {
                            // HasPermission adds its own warning when it refuses, so no message is
                            // added here.
                            if(this.HasPermission(elem)) {
                                bool swapSize = false;
                                // resolveReferenceCurve sets swapSize through the ref argument.
                                CRevDetailedElement connectCurve = sizeSolver.resolveReferenceCurve(elem, ref swapSize);
                                if(connectCurve != null) {
                                    DimensionData newSize = sizeSolver.resolveSize(connectCurve, partClass == 304);
                                    if(newSize != null) {
                                        CRevCurveElement curveEl = connectCurve as CRevCurveElement;
                                        // The swap flag is used only when the reference curve is a
                                        // rectangular duct; for round ducts and pipes it is
                                        // ignored.
                                        if(curveEl != null && curveEl.isDuct() && curveEl.isRectangular()) {
                                            if(swapSize) {
                                                newSize.Swap();
                                            }
                                        }
                                        // This call fills calculationData.newProductId, which the
                                        // comparison below reads.
                                        sizeSolver.updateComponentSizeData(elem, partClass, elem.product.productFamilyId, newSize);
                                        // A matching product id counts as unchanged; the product
                                        // code can be empty or shared by several sizes. No edit is
                                        // queued and only an info message is added.
                                        if(elem.productId == elem.calculationData.newProductId) {
                                            results.addResultMessage(CRevString.localStr(75605, "No resizing needed."),
                                                75605,
                                                CRevResultMessage.ResultType.Info,
                                                elem.element);
                                            MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": The product is the same as earlier. No resizing needed");
                                        }
                                        else {
                                            // A locked element is queued only after HandleLocks
                                            // clears its lock, which requires automatic unlocking.
                                            if(this.HandleLocks(elem)) {
                                                if(elem.isPipePart()) {
                                                    pipeResizer.Add(elem);
                                                }
                                                else {
                                                    ductResizer.Add(elem);
                                                }
                                                return true;
                                            }
                                            else {
                                                results.addResultMessage(CRevString.localStr(75606, "The component is locked. Unlock the component before resizing."),
                                                        75606,
                                                        CRevResultMessage.ResultType.Warning,
                                                        elem.element);
                                                MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": The component is locked. No resizing done"); 
                                            }
                                        }
                                    }
                                    else {
                                        results.addResultMessage(CRevString.localStr(75608, "New size could not be determined"),
                                            75608,
                                            CRevResultMessage.ResultType.Warning,
                                            elem.element);
                                        MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": New size could not be determined");
                                    }
                                }
                                else {
                                    MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": The component is not connected to curves. No resizing needed");
                                }
                            }
                        }
                        else {
                            MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": Does not have connectors that have the same system type");
                        }
                    }
                    else {
                        MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": Does not support MC sizing");
                    }
                }
                else {
                    MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem?.Id64 + ": Is not dimension driven part, no sizing");
                }
            }
            return false;
        }

        /// <summary>
        /// Part class 211 is handled as a duct access panel. It is accepted when it is inline or
        /// allowed at the end of a duct, and that result is also returned through
        /// acceptedAccessPanel. Any other part class falls back to the product's dimension-driven
        /// flag.
        /// </summary>
        private bool IsDimensionDriven(int partClass, CRevProductElement elem, out bool acceptedAccessPanel) {
            acceptedAccessPanel = false;
            if(partClass == 211) {
                CRevDuctAccessPanel panel = new CRevDuctAccessPanel();
                panel.initInstanceData(elem);
                acceptedAccessPanel = panel.isInline || panel.isEndOfDuctAllowed;
                return acceptedAccessPanel;
            }

            return elem.product.isDimensionDrivenComponent;
        }

        /// <summary>
        /// Returns true as soon as two end connectors belong to systems of the same system type.
        /// For example, connectors on types A and A return true, while A and B return false.
        /// Connectors without a system are skipped. The Hvac domain is used only for duct
        /// accessories; every other category uses the Piping domain.
        /// </summary>
        private bool HasTwoSameConnectors(CRevProductElement elem) {
            HashSet<ElementId> systemTypes = new HashSet<ElementId>();
            Autodesk.Revit.DB.Domain domain = elem.Category64 == (long) BuiltInCategory.OST_DuctAccessory ? Domain.DomainHvac : Domain.DomainPiping;
            CRevConnectorSet connectors = elem.endConnectors.connectorsByDomain(domain);
            foreach(CRevConnector conn in connectors) {
                Autodesk.Revit.DB.MEPSystem mepSystem = conn.connector?.MEPSystem;
                if(mepSystem != null) {
                    CRevSystem system = CRevSystem.create(mepSystem);
                    MEPSystemType systemType = system.mepSystemType;
                    if(systemTypes.Contains(systemType.Id)) {
                        return true;
                    }
                    else {
                        systemTypes.Add(systemType.Id);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the pipe resizer first and then the duct resizer. The non-short-circuit |= makes
        /// the duct resizer run even after the pipe resizer returns true, and the result is true if
        /// either one succeeds. If there is nothing queued, the method returns false without
        /// starting the progress bar.
        /// </summary>
        private bool Resize() {
            bool resized = false;
            int itemCount = pipeResizer.Count + ductResizer.Count;
            if(itemCount > 0) {
                string progressName = CRevString.localStr(75616, "Component sizing");
                string progressText = CRevString.localStr(22210, "Updating the project, please wait... ");
                try {
                    progressBar.start(0, itemCount, 1, progressName, progressText, false);
                    resized = pipeResizer.ResizeComponents();
                    resized |= ductResizer.ResizeComponents();
                    progressBar.stop();
                }
                finally {
                    // Reached with a started bar only when a resizer throws; after the normal stop
                    // above, isStarted should be false, so the bar is not stopped twice.
                    if(progressBar?.isStarted() ?? false) {
                        progressBar.stop();
                    }
                }
            }
            return resized;
        }
        /// <summary>
        /// Calculation data is fetched here because AddForResizing later reads
        /// calculationData.newProductId; elements that are not accessories are dropped silently.
        /// </summary>
        private void GetComponentData(List<CRevProductElement> productList, Element elem) {
            CRevProductElement revElement = new CRevProductElement(elem);
            if(revElement.isAccessory()) {
                revElement.product.fetchCalculationData(revElement);
                productList.Add(revElement);
            }
        }

        /// <summary>
        /// Any sizeLock above 0 counts as locked. With automatic unlocking the lock is set to 0 and
        /// the element is accepted; otherwise the element is refused. A value of 0 or below passes
        /// unchanged.
        /// </summary>
        private bool HandleLocks(CRevProductElement elem) {
            if(elem.sizeLock > 0) {
                if(automaticUnlocking) {
                    elem.sizeLock = 0;
                }
                else {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The chosen options are copied only when the window returns true; on cancel the fields
        /// keep their previous values and Do returns false.
        /// </summary>
        private bool GetUserOptions() {
            ComponentSizingWindow view = new ComponentSizingWindow();
            CRevComponentSizingVM viewModel = new CRevComponentSizingVM();
            bool done = WindowManager.Instance.ShowWindow(view, CreateDefaultWindowConfiguration(viewModel));
            if(done) {
                this.automaticUnlocking = viewModel.AutomaticUnlock;
                this.range = viewModel.RangeVm.Range;
            }
            return done;
        }

        /// <summary>
        /// Only the piping discipline adds excluded part classes, so the selection filter in Do is
        /// created only for pipe accessories.
        /// </summary>
        private void UpdateCategoriesAndPartClasses() {
            if(discipline == disciplineId.DISCIPLINE_DUCT) {
                categories.Add(BuiltInCategory.OST_DuctAccessory);
            }
            else if(discipline == disciplineId.DISCIPLINE_PIPING) {
                categories.Add(BuiltInCategory.OST_PipeAccessory);
                ignoredPartClasses.Add(303);
                ignoredPartClasses.Add(1302);
            }
        }

        /// <summary>
        /// The element must be editable itself, and every element reached from each of its
        /// mechanical end connectors up to the next curve must also be editable. A null element
        /// returns false without a message.
        /// </summary>
        private bool HasPermission(CRevProductElement elem) {
            bool hasPermission = false;
            if(elem != null) {
                if(elem.PermissionToEdit) {
                    CRevConnectorSet connSet = elem.endConnectorsMechanical;
                    CRevDetailedElement curve = null;
                    // The loop stops at the first connector whose network contains a non-editable
                    // element.
                    for(int c = 0; c < connSet.size && curve == null; c++) {
                        CRevConnector conn = connSet.connectorAt(c);
                        CRevNetWorkBuilderNew netBuilder = new CRevNetWorkBuilderNew();
                        CRevNetworkNew net = netBuilder.buildNetworkToNextCurve(conn);
                        curve = net.revElements.FirstOrDefault(nElem => !nElem.PermissionToEdit);
                    }
                    hasPermission = curve == null;
                    if(!hasPermission) {
                        results.addResultMessage(CRevString.localStr(75626, "Not updated. No permission to modify some neighbour element(s)."),
                            75626,
                            CRevResultMessage.ResultType.Warning,
                            elem.element);
                        // curve is non-null here, because hasPermission is false only when a
                        // blocking element was found.
                        MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": No permission to modify some neighbor element (" + curve.Id64 + ")");
                    }
                }
                else {
                    results.addResultMessage(CRevString.localStr(62734, "No permission to update the element"),
                            62734,
                            CRevResultMessage.ResultType.Warning,
                            elem.element);
                    MTrace.WriteLine(MTrace.Note, "ResizeComponents: Elem " + elem.Id64 + ": No permission to update the element");

                }
            }
            return hasPermission;
        }
    }
}
