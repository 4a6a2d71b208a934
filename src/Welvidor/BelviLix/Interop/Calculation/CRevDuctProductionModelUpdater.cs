/*
 * Updates the production model of a duct network. It prunes fittings with open HVAC connectors
 * from the network, builds a duct part work with product selection on and sound calculation off,
 * runs the native network calculation, and then writes product data back to the Revit document
 * inside one custom transaction. createPartWork fills m_openFittings and m_openNeighbourFittings,
 * and openFittingErrors reads them later in updateToProject to report the skipped fittings.
 * runCalculation and showCalculationReport both return true early when the part work has no
 * elements. Problems found after the write-back are gathered in one CRevOperationResult and shown
 * as a BCF report, whose status decides the final return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Debug;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctProductionModelUpdater : CRevVentCalculationBase, IDisposable
    {
        private bool m_isBranchCalc;
        /// <summary>
        /// Temporary product ids. addNonSelectedTemporaryProductToUnknown resolves each one in the
        /// main document and skips ids that no longer resolve to an element.
        /// </summary>
        List<ElementId> m_temporaryElemIds = new List<ElementId>();
        /// <summary>
        /// Fittings whose HVAC end-connector count differs from their HVAC neighbour count.
        /// removeOpenConnectorElements adds each one at most once, and openFittingErrors reports
        /// them.
        /// </summary>
        List<ElementId> m_openFittings = new List<ElementId>();
        /// <summary>
        /// Fittings that lead, before the next curve, to a fitting with such a count mismatch. Adds
        /// are not checked for duplicates, so a fitting found through two of its end connectors is
        /// listed twice.
        /// </summary>
        List<ElementId> m_openNeighbourFittings = new List<ElementId>();
        /// <summary>
        /// Only BRANCH_FROM_MODIFIED and BRANCH_FROM_EXTENSIBLE_END make createPartWork add
        /// neighbour elements temporarily to the network.
        /// </summary>
        mrvNetwork.calculationRange m_range;

        public CRevDuctProductionModelUpdater(UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
        }


        ~CRevDuctProductionModelUpdater() { Dispose(false); }

        #region Dispose pattern implementation

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear managed objects
            }
            else
            {
                // Clear unmanaged objects
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion Dispose pattern implementation

        protected override int calculationReportType
        {
            get { return (int)calcReportType.PROD_UPDT_SUMMARY; }
        }

        protected override string transactionText
        {
            get { return CRevString.localStr(40118, "Production model updater"); }
        }

        protected override bool branchCalculation
        {
            get { return m_isBranchCalc; }
        }

        /// <summary>
        /// Returns true without calculating when the part work is empty. Otherwise it flags
        /// temporary products and returns the native calculation result unchanged.
        /// </summary>
        protected override unsafe bool runCalculation()
        {
            if (
                this.m_partWork.elements.Count == 0
            )
            {
                return true;
            }

            // The flags are set on the same native network that the calculation below receives, so
            // they must be in place before it runs.
            addNonSelectedTemporaryProductToUnknown();

            // Run calculation
            var theNetwork = this.ductWork.calculationNetwork();
            // The add-in's window handle is passed as an HWND pointer together with six positional
            // flags.
            return Module1.MrvCalculateWpNetwork(
                    theNetwork,
                    (HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer(),
                    false,
                    false,
                    false,
                    true,
                    false,
                    false);
        }

        protected override CRevPartWorkNew createPartWork(CRevNetworkNew network)
        {
            CRevDuctWorkNew ductWork = null;
            // Pruning runs on the raw network before the duct work is built, so the removed
            // fittings are not part of the network the duct work is built from.
            removeOpenConnectorElements(network);
            if(m_range == mrvNetwork.calculationRange.BRANCH_FROM_MODIFIED ||
                m_range == mrvNetwork.calculationRange.BRANCH_FROM_EXTENSIBLE_END)
            {
                // Neighbours are added only for the two branch ranges. For any other range the
                // network keeps just its own elements after pruning.
                addNeigbourElementsTemporaryToNetwork(network);
            }

            ductWork = new CRevDuctWorkNew(m_mainDocument.document, network);
            // Flow analysis stays off for this run; setCalculationOptions later turns product
            // selection on.
            ductWork.isFlowAnalysis = false;
            // Remove illegal connections
            ductWork.remAllIllegalNeighbourConnectors();
            return ductWork;
        }

        protected override void setCalculationOptions()
        {
            // Turns product selection on and sound calculation off on the duct work.
            ductWork.productSelectionNeeded = true;
            ductWork.isSoundCalculation = false;
        }

        protected override bool showCalculationReport()
        {
            if (m_partWork.elements.Count == 0)
            {
                return true;
            }

            // Non-selected temporary products are deleted before the results are shown. With an
            // empty part work, neither step happens.
            deleteNonSelectedTemporaryProducts();
            return this.m_partWork.showNetworkResults(m_uiApp, calculationReportType, false, false);
        }

        /// <summary>
        /// Writes product data in one silent transaction, then runs the post-checks and shows a BCF
        /// report when the result is not Success. Returns false when the product data update fails,
        /// a faulty element is hit, the commit fails or the user cancels the report. A report
        /// status of error still returns true.
        /// </summary>
        protected override bool updateToProject()
        {
            CRevResolveError resolveError = null;
            CRevOperationResult result = null;
            string errorCaption = null;
            string errorMessage = null;
            resolveError = new CRevResolveError();
            result = new CRevOperationResult();
            bool retVal = true;

            // With no elements the transaction is skipped, but the error checks and report below
            // still run.
            if (ductWork.elements.Count > 0)
            {
                using (CRevCustomTransaction trans = new CRevCustomTransaction(resolveError, m_mainDocument.document))
                {
                    trans.silentMode = true;
                    trans.Start("Production model updater");
                    ductWork.startProgressBar(CRevString.localStr(40118, "Production model updater"), ductWork.elements.Count);
                    // Elements are pinned for the update and unpinned only after a successful
                    // commit.
                    ductWork.pinElements(m_mainDocument.document);
                    try
                    {
                        if (ductWork.updateProductData(m_mainDocument.document) == false)
                        {
                            return false;
                        }
                    }
                    catch (ERevFaultyElementException ex)
                    {
                        // The faulty element is shown to the user and the update stops with false.
                        CRevUtil.showElementError(m_uiApp, m_mainDocument.document, ex.elementId, ex.Message);
                        return false;
                    }

                    // Faulty parts are disconnected before the commit and recorded in result for
                    // the later checks and the report.
                    ductWork.disconnectFaultyPartsFromDoc(m_mainDocument.document, result);

                    // Commit all
                    if (trans.Commit() != TransactionStatus.Committed)
                    {
                        return false;
                    }

                    ductWork.stopProgressBar();
                    ductWork.unPinElements(m_mainDocument.document);
                }
            }
            errorCaption = CRevString.localStr(40120, "Product selection error report");
            errorMessage = CRevString.localStr(22444, "Unable to keep connectivity in the network!");

            // The combined connectivity message is kept only if checkErrors leaves the result
            // unsuccessful.
            errorMessage += CRevString.localStr(40122, "There were elements that required more space after production model updater. In order to update the network, those elements were disconnected from their neighbour.");
            checkErrors(result, resolveError, m_mainDocument.document);
            // Resizing can violate length restriction for straight ducts
            if (result.overAllResult == CRevOperationResult.OperationResultCode.Success)
            {
                // Example: checkErrors leaves the result at Success, but checkDuctsMinLength then
                // adds an error. The BCF report then shows this collection message instead of the
                // connectivity one.
                errorMessage = CRevString.localStr(71422, "There were errors or warnings during production model updater which might be need user interaction. Those elements has been collected to the BCF report.");
            }
            // Each check adds its findings to the same result, so any of them can turn the outcome
            // away from Success.
            ductWork.checkFittingPosition(result);
            ductWork.checkDuctsMinLength(result);
            openFittingErrors(result);

            if (result.overAllResult != CRevOperationResult.OperationResultCode.Success)
            {
                // A cancel status turns the return value to false; error and any other status keep
                // it true.
                CRevBcfReportStatus bcfStatus = CRevUtil.showBcfReport(new UIDocument(m_mainDocument.document), result, errorCaption, errorMessage);
                if (bcfStatus == CRevBcfReportStatus.cancel)
                {
                    retVal = false;
                }

                if (bcfStatus == CRevBcfReportStatus.error)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Removes fittings connected to open neighbour connectors
        /// </summary>
        /// <param name="network">Network to search from</param>
        private void removeOpenConnectorElements(CRevNetworkNew network)
        {
            CRevConnector connector = null;
            CRevElement elem = null;
            CRevNetworkNew searchNetwork = null;
            CRevNetWorkBuilderNew netBuilder = null;
            IEnumerator i = null;

            // Both lists are rebuilt on every call, so they describe only the latest network.
            m_openNeighbourFittings.Clear();
            m_openFittings.Clear();
            foreach (Element e in network.elements)
            {
                elem = new CRevElement(e);
                try
                {
                    // Example: a tee with three HVAC end connectors but only two HVAC neighbours
                    // is recorded, removed, and skipped for the neighbour search.
                    if (elem.isFitting() && 
                        elem.endConnectors.connectorsByDomain(Domain.DomainHvac).size != 
                        elem.endNeighbours.connectorsByDomain(Domain.DomainHvac).size)
                    {
                        if (!m_openFittings.Contains(elem.ElemID))
                        {
                            m_openFittings.Add(elem.ElemID);
                            network.removeElement(e);
                        }

                        continue;
                    }

                    bool hasOpenNeighbours = false;
                    if (elem.isFitting())
                    {
                        // Each end connector starts its own search up to the next curve. The first
                        // mismatching fitting found ends only that connector's inner loop, not the
                        // loop over connectors.
                        i = elem.endConnectors.GetEnumerator();
                        try
                        {
                            while (i.MoveNext())
                            {
                                connector = (CRevConnector)i.Current;
                                netBuilder = new CRevNetWorkBuilderNew();
                                searchNetwork = netBuilder.buildNetworkToNextCurve(connector);
                                foreach (CRevDetailedElement d in searchNetwork.revElements)
                                {
                                    if (d.isFitting() &&
                                        d.endConnectors.connectorsByDomain(Domain.DomainHvac).size !=
                                        d.endNeighbours.connectorsByDomain(Domain.DomainHvac).size)
                                    {
                                        hasOpenNeighbours = true;
                                        m_openNeighbourFittings.Add(elem.ElemID);
                                        break;
                                    }
                                }

                            }
                        }
                        finally
                        {
                            // The non-generic enumerator is disposed by hand when it implements
                            // IDisposable, as foreach would do.
                            IDisposable disposable = i as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                    
                        // The fitting is removed only after all of its end connectors have been
                        // searched.
                        if (hasOpenNeighbours)
                        {
                            network.removeElement(e);
                        }
                    }
                }
                finally
                {
                    ((IDisposable)elem).Dispose();
                }
            }
        }

        /// <summary>
        /// Maps each temporary Revit element to its native id and sets MMF_U_IS_TEMPORARY_PRODUCT
        /// on the matching native element. Missing elements and missing native matches are skipped.
        /// </summary>
        private void addNonSelectedTemporaryProductToUnknown()
        {
            Element elem = null;
            unsafe
            {
                CMrvDwp* theDuct = null;
                foreach (ElementId id in m_temporaryElemIds)
                {
                    elem = m_mainDocument.document.GetElement(id);
                    if (elem == null)
                    {
                        continue;
                    }

                    // Get wp-element
                    long elemId = ductWork.idManager.Mapping(elem);
                    theDuct = Module1.MrvElementById(ductWork.calculationNetwork(), elemId);
                    if (theDuct != null)
                    {
                        Module1.MrvModifyFlag((CMrvXwp*)theDuct, (uint)mrvCalculationSet.MMF_U_IS_TEMPORARY_PRODUCT);
                    }
                }
            }
        }

        // Calculation report, lists open fittings with open connectors and fittings with open sub network neigbour connectors
        private void openFittingErrors( CRevOperationResult result)
        {
            Element elem = null, neigbour = null;
            // Ids that no longer resolve to a valid element get no message. Every other id yields
            // an Error entry attached to its element.
            foreach(ElementId elemId in m_openFittings)
            {
                elem = m_mainDocument.document.GetElement(elemId);
                if(elem != null && elem.IsValidObject)
                {
                    result.addResultMessage(CRevString.localStr(40126, "Fittings with open connectors are not included"), 0, CRevResultMessage.ResultType.Error, elem);
                }
            }

            foreach (ElementId neighbourId in m_openNeighbourFittings)
            {
                neigbour = m_mainDocument.document.GetElement(neighbourId);
                if (neigbour != null && neigbour.IsValidObject)
                {
                    result.addResultMessage(CRevString.localStr(40128, "Fittings with open neighbour connectors are not included."), 0, CRevResultMessage.ResultType.Error, neigbour);
                }
            }
        }
    }
}
