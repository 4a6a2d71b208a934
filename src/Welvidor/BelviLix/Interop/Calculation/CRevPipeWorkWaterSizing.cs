/*
 * Drives pipe water sizing. It hands its native sizing options to the pipe work, runs the native
 * water sizing calculation, resizes the project on success, and then updates system codes per
 * document. The options pointer also decides branchCalculation and is deleted with AllocFlag.All
 * on both dispose paths.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{    
    public class CRevPipeWorkWaterSizing : CRevWaterCalculationBase, IDisposable
    {       
        private unsafe CMrvWaterSizingOptions* m_sizingOptions;

		public unsafe CRevPipeWorkWaterSizing(UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {
            m_sizingOptions = (CMrvWaterSizingOptions*)0;
        }

        ~CRevPipeWorkWaterSizing() { Dispose(false); }

        #region Dispose pattern implementation

        /// <summary>
        /// Unlike the managed branch, the native options are freed on both explicit disposal and
        /// finalization.
        /// </summary>
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear managed objects
			}

			// Clear unmanaged objects
			if (m_sizingOptions !=(CMrvWaterSizingOptions*)0)
			{
				CMrvWaterSizingOptions* tmpPtr = m_sizingOptions;
				if(tmpPtr != null)
				{
   				    Module1.MrvDeleteWaterSizingOptions(tmpPtr, (uint)AllocFlag.All);
				}

			}
		}

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion // Dispose pattern implementation

        protected override unsafe bool branchCalculation
        {
            get
            {
                // Null options mean no branch calculation. Otherwise this is a branch run only
                // when the options' rangeCalculation equals BRANCH.
                if (m_sizingOptions == (CMrvWaterSizingOptions*)0)
                {
                    return false;
                }
                return (*m_sizingOptions).rangeCalculation == (int)mrvNetwork.calculationRange.BRANCH;
            }
        }

        // Override default properties
		protected override int calculationReportType
        {
			get { return (int)calcReportType.PIPE_WORK_WATER_SIZING; }
		}

		protected override string transactionText
        {
			get { return CRevString.localStr(22606, "Pipe work water sizing"); }
		}

        // Water specific function overrides
        // -----------------------------------------------------------------------

		protected override unsafe bool runCalculation()
		{
            // Water specific calculation path
            if (
                false == Module1.MrvCalculateWaterSizingProper(
					pipeWork.calculationNetwork(),
					(HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer(),
					true,
					true,
					false
                )
            )
            {
				// When sizing fails, any partial results are written back to the network before
				// they are shown, and false is returned.
				if(Module1.MrvHasNetworkResults((CMrvXwpNetwork*)pipeWork.calculationNetwork()))
				{
					Module1.MrvUpdateNetworkResults((CMrvXwpNetwork*)pipeWork.calculationNetwork(), (HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer());
				}
				pipeWork.showNetworkResults(m_uiApp, 0, false, true);
				return false;
			}
			return true;
		}

		protected override bool updateToProject()
		{
			// resize applies the sizing results to the project, and its result is returned.
			bool retVal = this.resize();
			return retVal;
		}

        protected override unsafe void setCalculationOptions()
        {
            // Passes the pointer itself to the pipe work, so both refer to the same native
            // options.
            pipeWork.waterSizingOptions = m_sizingOptions;
        }
        

		// Water specific functionality
		// -----------------------------------------------------------------------
        protected override bool updateToProjectPhase2()
        {
            // Elements are grouped by document so system codes are updated once per document; this
            // phase always reports success.
            ElementUtils.ExecutePerDocument(m_partWork.revElements, (doc, elements) => CRevUtil.updateSystemCodes(doc, elements));
            return true;
        }
	}
}
