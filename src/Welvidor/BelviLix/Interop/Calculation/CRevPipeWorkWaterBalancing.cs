/*
 * Runs water balancing on the water calculation base. The base gets the transaction text, report
 * type 1, the branch flag and a pointer to a native CMrvWaterBalancingOptions block, which
 * setCalculationOptions lends to pipeWork. runCalculation sets warning limits, balances the native
 * network and, on failure, shows any error and the network results before returning false.
 * updateToProject applies the balance, and Dispose frees the options block.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace Welvidor.BelviLix.Interop.Calculation
{
    /** Class for C# and C++ implementation. */
    public partial class CRevPipeWorkWaterBalancing: CRevWaterCalculationBase, IDisposable
    {
        /// <summary>
        /// Native water balancing options owned here; while it is null, branchCalculation is false.
        /// </summary>
        private unsafe CMrvWaterBalancingOptions * m_waterBalancingOpts;

        /** Constructor. */
        public unsafe CRevPipeWorkWaterBalancing(UIApplication uiApp, IRevNetworProvider np) : base(uiApp, np)
        {
            // Starts empty, so dtor frees nothing until the pointer is set.
            m_waterBalancingOpts = null;
        }

        #region Resource management

        void dtor_()
        {
            dtor();
        }

        private unsafe void dtor()
        {
            if (m_waterBalancingOpts != null)
            {
                // Nulling the field before the delete means a second Dispose finds null and skips
                // the delete.
                CMrvWaterBalancingOptions * dtor_tmp = m_waterBalancingOpts;
                m_waterBalancingOpts = null;
                if (dtor_tmp != null)
                    delete_CMrvWaterBalancingOptions(dtor_tmp, 1);
            }
            // Keeps this object reachable until the native delete has returned.
            GC.KeepAlive(this);
        }

        #endregion //Resource management

        /** Knows if the calculation should be done for whole system or 
         * single pipe connected to source connector. 
         */
        protected unsafe override bool branchCalculation
        {
            // Examples: null options give false, a flag of 1 gives false, and a flag of 0 gives
            // true.
            get { return m_waterBalancingOpts != null && (*m_waterBalancingOpts).m_calculateWholeSystem == 0 ? true : false; }
        }

        /** Returns the calculation report type. */
        protected override int calculationReportType
        {
            // Report type 1, the same value the pipe balancing class returns.
            get { return 1; }
        }

        /** Transaction text. */
        protected override string transactionText
        {
            // Localized text looked up by id 22604, with the English text passed alongside.
            get { String ret = CRevString.localStr(22604, "Pipe work water balancing"); GC.KeepAlive(this); return ret; }
        }

        /** Run the calculation */
        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool runCalculation()
        {
            bool ret;

            // Warning limits must be set on pipeWork before the native balance runs.
            pipeWork.setBalancingWarningLimits();
            // The native balance gets the active add-in's window handle.
            ret = pipeWork.calculationNetwork()->balance(GalbeFenModule.activeAddIn.WindowHandle);
            if (!ret)
            {
                // The error display appears only when an error is flagged. The results view below
                // is shown on every failure.
                if (pipeWork.calculationNetwork()->calculationError())
                {
                    pipeWork.calculationNetwork()->showError(GalbeFenModule.activeAddIn.WindowHandle);
                }
                // Failure results use report type 0, not calculationReportType.
                pipeWork.showNetworkResults(m_uiApp, 0, false, true);
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /** Update functions. */
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool updateToProject()
        {
            // The result of balance is ignored, so this step reports true even if the balance
            // fails.
            pipeWork.balance();
            GC.KeepAlive(this);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool updateParametersOfGroupedElements()
        {
            // Water balancing has no grouped-element update, so this reports success.
            bool ret = true;
            return ret;
        }

        /** Element class specific data. */
        protected unsafe override void setCalculationOptions()
        {
            // The pointer is shared, not copied, so pipeWork reads the block that dtor deletes.
            pipeWork.waterBalancingOptions = m_waterBalancingOpts;
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // true comes from the public Dispose. Both branches free the same native block.
            if (A_0)
            {
                dtor_();
            }
            else
            {
                dtor();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The native block is already freed, so finalization is suppressed.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
