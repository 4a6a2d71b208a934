/*
 * Runs pipe work balancing on top of the heating calculation base. The base gets the transaction
 * text, the report type, the branch flag and a pointer to a native CMrvPipeBalancingOptions block,
 * which setCalculationOptions lends to pipeWork. runCalculation balances the calculation network
 * and, on failure, shows any error and the network results before returning false. updateToProject
 * then writes the balance into the project, and Dispose frees the options block.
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
    public partial class CRevPipeWorkBalancing: CRevHeatingCalculationBase, IDisposable
    {
        /// <summary>
        /// Native options block owned by this object; while it is null, branchCalculation is false.
        /// </summary>
        protected unsafe CMrvPipeBalancingOptions * m_balancingOpts;
        /// <summary>
        /// Read and freed by the derived pressure drop calculation, which also reuses this class's
        /// Dispose chain.
        /// </summary>
        protected unsafe CMrvPressureDropOptions * m_pressureDropOptions;

        /** Cons */
        public unsafe CRevPipeWorkBalancing(UIApplication uiApp, IRevNetworProvider np) : base(uiApp, np)
        {
            // Starts empty, so dtor frees nothing and branchCalculation is false until the pointer
            // is set.
            m_balancingOpts = null;
        }

        #region Resource management

        void dtor_()
        {
            dtor();
        }

        private unsafe void dtor()
        {
            if (m_balancingOpts != null)
            {
                // Copying and then nulling the field before the delete means a second Dispose sees
                // null and does not free the block twice.
                CMrvPipeBalancingOptions * dtor_tmp = m_balancingOpts;
                m_balancingOpts = null;
                if (dtor_tmp != null)
                    delete_CMrvPipeBalancingOptions(dtor_tmp, 1);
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
            get { return m_balancingOpts != null && (*m_balancingOpts).m_calculateWholeSystem == 0 ? true : false; }
        }

        /** Returns the calculation report type. */
        protected override int calculationReportType
        {
            get { return 1; }
        }

        /** Transaction text. */
        protected override string transactionText
        {
            // Localized text looked up by id 22404, with the English text passed alongside.
            get { String ret = CRevString.localStr(22404, "Pipe work balancing"); GC.KeepAlive(this); return ret; }
        }

        /** Run the calculation */
        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool runCalculation()
        {
            bool ret;

            // Warning limits are set on pipeWork before the native balance runs.
            pipeWork.setBalancingWarningLimits();
            ret = pipeWork.calculationNetwork()->balance(GalbeFenModule.activeAddIn.WindowHandle);
            if (!ret)
            {
                // The error display appears only when the network flags a calculation error. A
                // false result without that flag still goes on to the results view.
                if (pipeWork.calculationNetwork()->calculationError())
                {
                    pipeWork.calculationNetwork()->showError(GalbeFenModule.activeAddIn.WindowHandle);
                }
                // On failure the results are shown with report type 0, not calculationReportType.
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
            // The result of pipeWork.balance is handed straight back to the caller.
            bool ret = pipeWork.balance();
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool updateParametersOfGroupedElements()
        {
            // Balancing has no grouped-element update, so this reports success.
            bool ret = true;
            return ret;
        }

        /** Element class specific data. */
        protected unsafe override void setCalculationOptions()
        {
            // The pointer is shared, not copied, so pipeWork reads the block that dtor later
            // deletes.
            pipeWork.balancingOptions = m_balancingOpts;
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
