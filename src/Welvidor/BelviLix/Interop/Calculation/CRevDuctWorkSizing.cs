using System;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{
    /// <summary>
    /// Domain-specific sizing preprocessor class for duct works
    /// </summary>
    public class CRevDuctWorkSizing : CRevVentCalculationBase, IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Local duct sizing options
        /// </summary>
        // [ownership(owned)]
        private unsafe CMrvDuctSizingOptions* m_ductSizingOptions;
        #endregion

        #region Construction and destruction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp">Current UIApplication</param>
        public unsafe CRevDuctWorkSizing(Autodesk.Revit.UI.UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
            m_ductSizingOptions = null;
        }

        /// <summary>
        /// Releases owned resources
        /// </summary>
        private void releaseResources()
        {
            freeNativeOptions();
        }

        /// <summary>
        /// Frees the native sizing options
        /// </summary>
        private unsafe void freeNativeOptions()
        {
            if (m_ductSizingOptions != null)
            {
                NativeMethods.deleteDuctSizingOptions(m_ductSizingOptions);
                m_ductSizingOptions = null;
            }
            // Keeps this object reachable until the native delete has returned, so a finalizer
            // cannot run on it while its pointer is still in use.
            GC.KeepAlive(this);
        }

        #endregion

        #region Virtual protected methods

        /// <summary>
        /// Subclass indication on branch calculation
        /// </summary>
        protected override unsafe bool branchCalculation => m_ductSizingOptions != null ? *(int*)m_ductSizingOptions == 0 : false;

        /// <summary>
        /// Subclass indication for report type 0 = sizing, 1 = balancing, 2 = soundcalc, 3 = flow analysis 4 = pressure drop
        /// </summary>
        protected override int calculationReportType => 0;

        /// <summary>
        /// Get current transaction text
        /// </summary>
        protected override string transactionText
        {
            get
            {
                string result = CRevString.localStr(22204, "Duct work sizing");
                GC.KeepAlive(this);
                return result;
            }
        }


        /// <summary>
        /// Sub-class performs actual network calculation.
        /// </summary>
        /// <returns>True if calculation can be continued, false if calculation can't continue</returns>
        protected override unsafe bool runCalculation()
        {
            //Run actual calculation. This is calc related implementation method			
            bool result;
            bool success;
            // The four flags are passed positionally to the native sizing call; their meaning is
            // defined on the native side, so keep their order when editing.
            result = NativeMethods.runSizingCalculation(ductWork.calculationNetwork(), (HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer(),
                                                        true, true, false, false);
            if (!result)
            {
                // A failed run may be a user cancel; the network is re-armed for cancelling
                // against the add-in window before the results dialog is shown, so a later run can
                // still be cancelled.
                if (NativeMethods.isNetworkCancellable(ductWork.calculationNetwork()))
                {
                    NativeMethods.SetNetworkCancellable(ductWork.calculationNetwork(), (HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer());
                }
                // Results are shown even on failure so the user sees why sizing stopped; report
                // type 0 is sizing.
                ductWork.showNetworkResults(m_uiApp, 0, false, true);
                GC.KeepAlive(this);
                success = false;
            }
            else
            {
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Subclass defines calculation options
        /// </summary>
        protected override unsafe void setCalculationOptions()
        {
            // Hands the raw pointer to the duct work without transferring ownership; this object
            // still frees it in freeNativeOptions, so the duct work must not use it after Dispose.
            ductWork.ductSizingOptions = m_ductSizingOptions;
            // Sizing is the only calculation here that asks for product selection; balancing,
            // pressure drop and sound calculation all turn it off.
            ductWork.productSelectionNeeded = true;
            ductWork.isSoundCalculation = false;
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Writes the new sizes and products to every document of the network, then reports the
        /// errors and warnings.
        /// </summary>
        protected override bool updateToProject()
        {
            return updateDocuments(updateToDoc);
        }

        /// <summary>
        /// Update correct part values from revit project part parameters
        /// </summary>
        /// <returns></returns>
        protected override bool updateParametersOfGroupedElements()
        {
            //This is not needed in ductSizing. Actually, according to specification this should not even happen in ductSizing.
            bool success = true;
            return success;
        }
        /// <summary>
        /// Update to project - is called after calculation.
        /// </summary>
        protected override bool updateToProjectPhase2()
        {
            ElementUtils.ExecutePerDocument<CRevDetailedElement>(m_partWork.revElements, CRevUtil.updateSystemCodes);
            GC.KeepAlive(this);
            bool success = true;
            return success;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Update sizec values and product data of given document
        /// </summary>
        /// <param name="doc">Document where the ductwork exist</param>
        /// <param name="result">Calculation result object</param>
        /// <returns>True if calculation was successfull, false otherwise</returns>
        private bool updateToDoc(Autodesk.Revit.DB.Document doc, CRevOperationResult result)
        {
            bool success = true;
            ERevFaultyElementException fex = null;
            CRevResolveError resolveError = null;
            resolveError = new CRevResolveError();
            using (CRevCustomTransaction tr = new CRevCustomTransaction(resolveError, doc))
            {
                tr.silentMode = true;
                tr.Start("Sizing");
                //Pin all elements in doc
                ductWork.pinElements(doc);
                //Resize
                try
                {
                    if (!ductWork.resize(doc))
                    {
                        // Returning here leaves the using block, which disposes the uncommitted
                        // transaction, and the elements stay pinned.
                        GC.KeepAlive(this);
                        return false;
                    }
                }
                catch (ERevFaultyElementException exception)
                {
                    // A faulty element rolls back this transaction and, if one is still open, the
                    // whole multi-transaction group, so no partial sizing stays in the model
                    // before the element error is shown.
                    fex = exception;
                    tr.RollBack();
                    if (m_multiTransactionGroup != null && m_multiTransactionGroup.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                    {
                        m_multiTransactionGroup.RollBack();
                    }
                    ductWork.stopProgressBar();
                    CRevUtil.showElementError(m_uiApp, doc, fex.elementId, fex.Message);
                    GC.KeepAlive(this);
                    return false;
                }
                //Update product data
                ductWork.updateProductData(doc);
                //Get result before disconnecting connectors
                result.append(ductWork.sizingResult);
                //Disconnect bad objects from doc.
                ductWork.disconnectFaultyPartsFromDoc(doc, result);
                //Commit transaction
                if (tr.Commit() != Autodesk.Revit.DB.TransactionStatus.Committed)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                //Unpin elements in doc
                ductWork.unPinElements(doc);
                //Try to reconnect all connectors in MEP network, if any bad connectors where disconnected
                ductWork.reconnectConnectors(doc, Autodesk.Revit.DB.Domain.DomainHvac);
                //Update node numbers
                if (!ductWork.updateNodeNumbers(doc))
                {
                    GC.KeepAlive(this);
                    return false;
                }
                //Check resolve errors
                checkErrors(result, resolveError, doc);
            }
            return success;
        }



        /// <summary>
        /// Update sizec values and product data of given document
        /// </summary>
        /// <param name="doc">Document where the ductwork exist</param>
        /// <param name="result">Calculation result object</param>
        /// <param name="updateProductData">True to update product data</param>
        /// <returns>True if calculation was successfull, false otherwise</returns>
        private bool updateToProjectAfterSizing(Autodesk.Revit.DB.Document doc, CRevOperationResult result, bool updateProductData)
        {
            bool success = true;
            ERevFaultyElementException fex = null;
            CRevResolveError resolveError = null;
            resolveError = new CRevResolveError();
            using (CRevCustomTransaction tr = new CRevCustomTransaction(resolveError, doc))
            {
                tr.silentMode = true;
                tr.Start("Sizing");
                //Update product data
                if (updateProductData)
                {
                    try
                    {
                        if (!ductWork.updateProductData(doc))
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                    catch (ERevFaultyElementException exception)
                    {
                        fex = exception;
                        tr.RollBack();
                        if (m_multiTransactionGroup != null && m_multiTransactionGroup.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                        {
                            m_multiTransactionGroup.RollBack();
                        }
                        ductWork.stopProgressBar();
                        CRevUtil.showElementError(m_uiApp, doc, fex.elementId, fex.Message);
                        GC.KeepAlive(this);
                        return false;
                    }
                    // Only the active document's network is selected; selecting elements in a
                    // linked or background document would not be visible to the user.
                    if (m_uiApp.ActiveUIDocument.Document.Equals(doc))
                    {
                        //Set network selected after update
                        setNetworkSelected();
                    }
                }
                //Disconnect bad objects from doc.
                ductWork.disconnectFaultyPartsFromDoc(doc, result);
                //Commit transaction
                if (tr.Commit() != Autodesk.Revit.DB.TransactionStatus.Committed)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                //Check resolve errors
                checkErrors(result, resolveError, doc);
            }
            return success;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Both branches free the same native options; managed objects are not touched in
            // either path, so the finalizer path is the same as the explicit one.
            if (disposing)
            {
                releaseResources();
            }
            else
            {
                freeNativeOptions();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed only after the native options have been freed by
            // Dispose(true).
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }

    /// <summary>
    /// Domain-specific balancing preprocessor class for duct works
    /// </summary>
    public class CRevDuctWorkBalancing : CRevVentCalculationBase, IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Local duct balancing options
        /// </summary>
        // [ownership(owned)]
        protected unsafe CMrvDuctBalancingOptions* m_balancingOptions;
        #endregion

        #region Construction and destruction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp">Current UIApplication</param>
        public unsafe CRevDuctWorkBalancing(Autodesk.Revit.UI.UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
            m_balancingOptions = null;
        }

        /// <summary>
        /// Releases owned resources
        /// </summary>
        private void releaseResources()
        {
            freeNativeOptions();
        }

        /// <summary>
        /// Frees the native balancing options
        /// </summary>
        private unsafe void freeNativeOptions()
        {
            if (m_balancingOptions != null)
            {
                NativeMethods.deleteDuctBalancingOptions(m_balancingOptions);
                m_balancingOptions = null;
            }
            GC.KeepAlive(this);
        }

        #endregion


        #region Virtual protected methods

        /// <summary>
        /// Subclass indication on branch calculation
        /// </summary>
        protected override unsafe bool branchCalculation => m_balancingOptions != null ? *(int*)m_balancingOptions == 0 : false;

        /// <summary>
        /// Subclass indication for report type 0 = sizing, 1 = balancing, 2 = soundcalc, 3 = flow analysis, 4 = pressure drop
        /// </summary>
        protected override int calculationReportType => 1;

        /// <summary>
        /// Get current transaction text
        /// </summary>
        protected override string transactionText
        {
            get
            {
                string result = CRevString.localStr(22202, "Duct work balancing");
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Subclass update product and/or report to project.
        /// </summary>
        /// <returns></returns>
        protected override bool updateToProject()
        {
            // Balancing writes its results back through the duct work's own balance step instead
            // of the base update.
            bool success = ductWork.balance();
            GC.KeepAlive(this);
            return success;
        }

        /// <summary>
        /// Update correct part values from revit project part parameters
        /// </summary>
        /// <returns></returns>
        protected override bool updateParametersOfGroupedElements()
        {
            //Not needed in balancing
            bool success = true;
            return success;
        }
        /// <summary>
        /// Subclass defines calculation options
        /// </summary>
        protected override unsafe void setCalculationOptions()
        {
            //Set local options to MCRevDuctWork
            ductWork.balancingOptions = m_balancingOptions;
            // Balancing only sets flows and dampers on existing parts, so no product selection is
            // done.
            ductWork.productSelectionNeeded = false;
            ductWork.isSoundCalculation = false;
            GC.KeepAlive(this);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
            else
            {
                freeNativeOptions();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }

    /// <summary>
    /// Domain-specific pressure drop preprocessor class for duct works
    /// </summary>
    public class CRevDuctWorkPressureDropCalculation : CRevDuctWorkBalancing
    {
        #region Instance variables
        /// <summary>
        /// Local pressure drop calculation options
        /// </summary>
        // [ownership(owned)]
        private unsafe CMrvPressureDropOptions* m_pressureDropOptions;
        #endregion

        #region Construction and destruction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp">Current UIApplication</param>
        public unsafe CRevDuctWorkPressureDropCalculation(Autodesk.Revit.UI.UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
            bool bOk = false;
            try
            {
                // Set inside the try so that a failure during field setup frees what the base
                // class already owns; as written, this assignment cannot throw.
                m_pressureDropOptions = null;
                bOk = true;
            }
            finally
            {
                if (!bOk)
                {
                    //Release resources owned by base when construction fails
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Releases owned resources
        /// </summary>
        private void releaseResources()
        {
            freeNativeOptions();
        }

        /// <summary>
        /// Frees the native pressure drop options
        /// </summary>
        private unsafe void freeNativeOptions()
        {
            if (m_pressureDropOptions != null)
            {
                NativeMethods.deletePressureDropOptions(m_pressureDropOptions);
                m_pressureDropOptions = null;
            }
            GC.KeepAlive(this);
        }

        #endregion


        #region Virtual protected methods

        /// <summary>
        /// Subclass indication for report type 0 = sizing, 1 = balancing, 2 = soundcalc, 3 = flow analysis, 4 = pressure drop
        /// </summary>
        protected override int calculationReportType => 4;

        /// <summary>
        /// Get current transaction text
        /// </summary>
        protected override string transactionText
        {
            get
            {
                string result = CRevString.localStr(22278, "Pressure drop calculation");
                GC.KeepAlive(this);
                return result;
            }
        }
        /// <summary>
        /// Subclass indication if calculation is flowanalysis
        /// </summary>
        protected override bool isFlowAnalysis => false; //false for presure drop

        /// <summary>
        /// Subclass defines calculation options
        /// </summary>
        protected override unsafe void setCalculationOptions()
        {
            //Set local options to MCRevDuctWork
            ductWork.pressureDropOptions = m_pressureDropOptions;
            //Set product selection mode
            ductWork.productSelectionNeeded = false;
            ductWork.isSoundCalculation = false;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Subclass performs network calulation report (show dialog or plot report).
        /// </summary>
        /// <returns></returns>
        protected override bool showCalculationReport()
        {
            // Pressure drop shows report type 4 through the part work rather than the duct work,
            // with the two flags reversed from the failed sizing report.
            bool success = m_partWork.showNetworkResults(m_uiApp, calculationReportType, true, false);
            GC.KeepAlive(this);
            return success;
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Own options are freed first and base options in finally, so an exception
                    // while freeing the pressure drop options still releases the balancing
                    // options.
                    releaseResources();
                }
                finally
                {
                    //Needs to call base even when host object is disposed to avoid losing owned resources by base
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    freeNativeOptions();
                }
                finally
                {
                    //Needs to call base even when host object is disposed to avoid losing owned resources by base
                    base.Dispose(false);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Wrapper for calling MCRevDuctWork sound calculation
    /// </summary>
    public class CRevDuctWorkSoundCalc:CRevVentCalculationBase, IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Local duct balancing options
        /// </summary>
        // [ownership(owned)]
        private unsafe CMrvDuctBalancingOptions* m_balancingOptions;
        #endregion

        #region Construction and destruction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp">Current UIApplication</param>
        public unsafe CRevDuctWorkSoundCalc(Autodesk.Revit.UI.UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
            m_balancingOptions = null;
        }

        /// <summary>
        /// Releases owned resources
        /// </summary>
        private void releaseResources()
        {
            freeNativeOptions();
        }

        /// <summary>
        /// Frees the native balancing options
        /// </summary>
        private unsafe void freeNativeOptions()
        {
            if (m_balancingOptions != null)
            {
                NativeMethods.deleteDuctBalancingOptions(m_balancingOptions);
                m_balancingOptions = null;
            }
            GC.KeepAlive(this);
        }


        #endregion

        #region Virtual protected methods
        /// <summary>
        /// Subclass indication on branch calculation
        /// </summary>
        protected override unsafe bool branchCalculation => m_balancingOptions != null ? *(int*)m_balancingOptions == 0 : false;

        /// <summary>
        /// Subclass indication for report type 0 = sizing, 1 = balancing, 2 = soundcalc, 3 = flow analysis, 4 = pressure drop
        /// </summary>
        protected override int calculationReportType => 2;

        /// <summary>
        /// Subclass overrides to provide accurate transaction text for undo
        /// </summary>
        protected override string transactionText
        {
            get
            {
                string result = CRevString.localStr(66606, "Sound calculation (design flow)");
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Subclass defines calculation options
        /// </summary>
        protected override unsafe void setCalculationOptions()
        {
            //Set local options to MCRevDuctWork
            ductWork.balancingOptions = m_balancingOptions;
            ductWork.productSelectionNeeded = false;
            // This flag is the only setting that tells the shared duct work to run sound rather
            // than plain balancing on the same options.
            ductWork.isSoundCalculation = true;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Update proudct and/or report to project - is called after calculation
        /// </summary>
        protected override bool updateToProject()
        {
            //Call project update
            bool success = ductWork.setBalaAndSoundParameters(CRevString.localStr(22244, "Update product data"));
            GC.KeepAlive(this);
            return success;
        }

        /// <summary>
        /// Update correct part values from revit project part parameters
        /// </summary>
        /// <returns></returns>
        protected override bool updateParametersOfGroupedElements()
        {
            //No grouped elements
            bool success = true;
            return success;
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected  virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
            else
            {
                freeNativeOptions();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
    }
    /// <summary>
    /// Wrapper for calling MCRevDuctWork flow analysis
    /// </summary>
    public class CRevDuctWorkFlowAnalysis : CRevDuctWorkBalancing
    {
        #region Construction and destruction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiApp">Current UIApplication</param>
        public CRevDuctWorkFlowAnalysis(Autodesk.Revit.UI.UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
        }
        #endregion

        #region Virtual protected methods
        /// <summary>
        /// Subclass indication for report type 0 = sizing, 1 = balancing, 2 = soundcalc, 3 = flow analysis, 4 = pressure drop
        /// </summary>
        protected override int calculationReportType => 1;

        /// <summary>
        /// Subclass overrides to provide accurate transaction text for undo
        /// </summary>
        protected override string transactionText
        {
            get
            {
                string result = CRevString.localStr(66602, "Extended flow analysis");
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Subclass indication if calculation is flowanalysis
        /// </summary>
        protected override bool isFlowAnalysis => true;

        #endregion

        #region Dispose
        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            //Needs to call base even when host object is disposed to avoid losing owned resources by base
            base.Dispose(disposing);
        }


        #endregion
    }
}
