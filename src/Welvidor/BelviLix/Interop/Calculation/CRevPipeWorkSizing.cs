/*
 * Runs pipe sizing on the heating calculation base. The base gets the transaction text, report
 * type 0, the branch flag and a pointer to native CMrvPipeSizingOptions, which
 * setCalculationOptions lends to pipeWork. runCalculation asks the native calculation network to
 * calculate and, on failure, shows any error and the network results before returning false.
 * updateToProject resizes, and updateToProjectPhase2 then runs the system code update over the
 * part work's elements. Dispose frees the options block.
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
    public partial class CRevPipeWorkSizing : CRevHeatingCalculationBase, IDisposable
    {
        /// <summary>
        /// Native sizing options owned here and lent to pipeWork by pointer; while null,
        /// branchCalculation is false.
        /// </summary>
        private unsafe CMrvPipeSizingOptions * m_pipeSizingOptions;

        /** Constructor. */
        public unsafe CRevPipeWorkSizing(UIApplication uiApp, IRevNetworProvider np) : base(uiApp, np)
        {
            // Starts empty, so dtor frees nothing until the pointer is set.
            m_pipeSizingOptions = null;
        }

        #region Resource management

        void dtor_()
        {
            dtor();
        }

        private unsafe void dtor()
        {
            if (m_pipeSizingOptions != null)
            {
                // Copying and nulling the field before the delete keeps a repeated Dispose from
                // freeing the block twice.
                CMrvPipeSizingOptions * dtor_tmp = m_pipeSizingOptions;
                m_pipeSizingOptions = null;
                if (dtor_tmp != null)
                    delete_CMrvPipeSizingOptions(dtor_tmp, 1);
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
            get { return m_pipeSizingOptions != null && (*m_pipeSizingOptions).m_calculateWholeSystem == 0 ? true : false; }
        }

        /** Returns the calculation report type. */
        protected override int calculationReportType
        {
            // Report type 0, the same value passed to showNetworkResults on failure.
            get { return 0; }
        }

        /** Transaction text. */
        protected override string transactionText
        {
            // Localized text looked up by id 22408, with the English text passed alongside.
            get { String ret = CRevString.localStr(22408, "Pipe work sizing"); GC.KeepAlive(this); return ret; }
        }

        /** Run the calculation */
        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool runCalculation()
        {
            bool ret;

            // Unlike balancing, no warning limits are set first. The native calculate gets the
            // add-in window handle and the flags true, true, false.
            ret = pipeWork.calculationNetwork()->calculate(GalbeFenModule.activeAddIn.WindowHandle, true, true, false);
            if (!ret)
            {
                // The error display appears only when an error is flagged, but the results are
                // shown on every failure.
                if (pipeWork.calculationNetwork()->calculationError())
                {
                    pipeWork.calculationNetwork()->showError(GalbeFenModule.activeAddIn.WindowHandle);
                }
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
            // resize comes from the base class, and its result is passed back unchanged.
            bool ret = resize();
            return ret;
        }

        /** Element class specific data. */
        protected unsafe override void setCalculationOptions()
        {
            // The pointer is shared, not copied, so pipeWork must not use it after this object is
            // disposed.
            pipeWork.pipeSizingOptions = m_pipeSizingOptions;
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool updateToProjectPhase2()
        {
            // Hands the part work's Revit elements and CRevUtil.updateSystemCodes to
            // ElementUtils.ExecutePerDocument. This step reports true whatever that call does.
            ElementUtils.ExecutePerDocument<CRevDetailedElement>(m_partWork.revElements, CRevUtil.updateSystemCodes);            
            GC.KeepAlive(this);
            return true;
        }

        #region Destructor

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
        #endregion //Destructor
    }
}
