/*
 * Runs a pressure drop calculation by reusing the balancing class's run and update steps. It
 * replaces the report type, the transaction text, the branch flag and the options. Its options are
 * a native CMrvPressureDropOptions block, reached through the inherited m_pressureDropOptions
 * pointer and lent to pipeWork. It adds its own report display through m_partWork. Dispose frees
 * this class's block first, then lets the base free the balancing block.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Interop.Calculation
{
    /** Class for C# and C++ implementation. */
    public partial class CRevPipeWorkPressureDropCalculation: CRevPipeWorkBalancing
    {
        /** Constructor */
        public unsafe CRevPipeWorkPressureDropCalculation(UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
            // dispose_base stays false only if the try body throws. In that case the base is
            // disposed, so its native block is freed.
            bool dispose_base = false;

            try
            {
                m_pressureDropOptions = null;
                dispose_base = true;
            }
            finally
            {
                if (!dispose_base)
                {
                    base.Dispose(true);
                }
            }
        }

        #region Resource management

        private void dtor_()
        {
            dtor();
        }

        private unsafe void dtor()
        {
            if (m_pressureDropOptions != null)
            {
                // Nulling the field before the delete makes repeated disposal free the block only
                // once.
                CMrvPressureDropOptions * dtor_tmp = m_pressureDropOptions;
                m_pressureDropOptions = null;
                if (dtor_tmp != null)
                    delete_CMrvPressureDropOptions(dtor_tmp, 1);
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
            // Reads the pressure drop options, not the inherited balancing ones; null options give
            // false.
            get { return m_pressureDropOptions != null && (*m_pressureDropOptions).m_calculateWholeSystem == 0 ? true : false; }
        }

        /** Returns the calculation report type. */
        protected override int calculationReportType
        {
            // Report type 4, which showCalculationReport also passes to showNetworkResults.
            get { return 4; }
        }

        /** Transaction text. */
        protected override string transactionText
        {
            // Localized text looked up by id 22278, with the English text passed alongside.
            get { String ret = CRevString.localStr(22278, "Pressure drop calculation"); GC.KeepAlive(this); return ret; }
        }

        /** Element class specific data. */
        protected override unsafe void setCalculationOptions()
        {
            // This override replaces the balancing one, so only pressureDropOptions is assigned
            // and balancingOptions is left alone.
            pipeWork.pressureDropOptions = m_pressureDropOptions;
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool showCalculationReport()
        {
            bool ret;

            // Uses m_partWork and calculationReportType (4) with the flags true, false, the
            // reverse of the failure-path call in runCalculation.
            ret = m_partWork.showNetworkResults(m_uiApp, calculationReportType, true, false);
            GC.KeepAlive(this);
            return ret;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                // The finally block makes sure the base still frees its balancing block, even if
                // freeing this block throws. The derived block is freed first, then the base
                // block.
                try
                {
                    dtor_();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    dtor();
                }
                finally
                {
                    // The non-disposing path follows the same order and passes false on to the
                    // base.
                    base.Dispose(false);
                }
            }
        }
    }
}
