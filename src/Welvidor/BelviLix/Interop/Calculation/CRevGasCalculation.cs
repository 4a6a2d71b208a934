/*
 * Runs a gas piping calculation over whole systems. It builds a gas part work limited to gas
 * piping, passes the gas options pointer and the main document's gas standard to it, and calls the
 * native gas network calculation. Before that, checkStandardCompatibility requires every document
 * in the part work's range to use the main document's gas standard. When the calculation fails,
 * any partial network results are pushed back and shown, and false is returned.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevGasCalculation : CRevPipeWorkWaterSizing
    {
        private unsafe CMrvGasCalcOptions*      m_gasCalcOptions;
        public unsafe CRevGasCalculation(UIApplication uiApp, IRevNetworProvider np)
            : base(uiApp, np)
        {

            // createFailed stays true if the try throws, so the finally disposes the base before
            // the exception leaves the constructor.
            bool createFailed = true;
            try
            {
                m_gasCalcOptions = (CMrvGasCalcOptions*)0;

                createFailed = false;
            }
            finally
            {
                if (createFailed)
                {
                    // stop executing here and cleanup this object
                    base.Dispose(true);
                }
            }
        }

        #region Dispose pattern implementation

        /// <summary>
        /// The options are deleted with AllocFlag.All only when the pointer is non-null. The base
        /// dispose sits in finally, so it runs even if the deletion throws.
        /// </summary>
        protected override unsafe void Dispose(bool disposing)
        {
            try
            {
                // Clear unmanaged objects
                if (m_gasCalcOptions != (CMrvGasCalcOptions*)0)
                {
                    CMrvGasCalcOptions* tmpPtr = m_gasCalcOptions;
                    if(tmpPtr != null)
                    {
   				        Module1.MrvDeleteGasCalculationOptions(tmpPtr, (uint)AllocFlag.All);
                    }
                }
            }
            finally
            {
                // Dispose base-class
                base.Dispose(disposing);
            }
        }

        #endregion // Dispose pattern implementation
        protected override bool branchCalculation
        {
            // Gas is always calculated for the whole system, matching the SYSTEM range set in
            // createPartWork.
            get { return false; }
        }

		protected override CRevPartWorkNew createPartWork(CRevNetworkNew network)
		{
			CRevPipeWorkNew pipeWork = null;			
			CRevPartWorkNew partWork = null;

            partWork = pipeWork = new CRevGasWorkNew(m_mainDocument.document, network);
            // The part work is limited to SYSTEM range, external neighbour connectors are dropped,
            // and only gas piping systems are accepted.
            pipeWork.setRange(mrvNetwork.calculationRange.SYSTEM);
			pipeWork.removeExternalNeighbourConnectors();

            pipeWork.addValidSystem((MEPSystemClassification)PipeSystemType.GasPiping);
            pipeWork.setSystemType(DivisionPartType.IOS_DPT_GAS);

			try 
			{
				// only get valid supported systems
				if (pipeWork.fetchPipingSystems() == false)
				{
					return null;				
				}
			}
			catch (ERevFaultyElementException ex)
			{
			    // Both failure paths return null instead of a part work. The faulty element is
			    // shown in the document carried by the exception, which can differ from the main
			    // document.
			    CRevUtil.showElementError(m_uiApp, ex.document, ex.elementId, ex.Message);
			    return null;
			}
		
			return partWork;
		}

        protected override unsafe bool runCalculation()
        {
            CRevPipeWorkNew pipeWork = null;
            pipeWork = (CRevPipeWorkNew)m_partWork;
            if (
                Module1.MrvCalculateGasNetwork(
                    pipeWork.calculationNetwork(),
                    (HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer(),
                    true,
                    true,
                    false
                )
            )
            {
                return true;
            }
            // On failure, partial results are written back when the network has any, then shown
            // before false is returned.
            if (Module1.MrvHasNetworkResults((CMrvXwpNetwork*)pipeWork.calculationNetwork()))
            {
                Module1.MrvUpdateNetworkResults((CMrvXwpNetwork*)pipeWork.calculationNetwork(), (HWND__*)GalbeFenModule.activeAddIn.WindowHandle.ToPointer());
            }
            pipeWork.showNetworkResults(m_uiApp, 0, false, true);
            return false;
        }

        protected override unsafe void setCalculationOptions()
        {
            CRevGasWorkNew gasWork = null;
            gasWork = (CRevGasWorkNew)m_partWork;
            gasWork.gasCalcOptions = m_gasCalcOptions;
        }

        protected override unsafe void setCalculationStandard()
        {
            CRevGasWorkNew gasWork = null;
            gasWork  = (CRevGasWorkNew)m_partWork;
            // Applies the main document's gas standard id to the network.
            // checkStandardCompatibility ensures every ranged document uses the same id.
            Module1.MrvSetNetworkGasStd(gasWork.calculationNetwork(), (CMrvPwpNetwork.dpCalculationStdId)m_mainDocument.gasStandard);
        }

        protected override bool checkStandardCompatibility(ref string errorReason) 
        {
            int stdId = m_mainDocument.gasStandard;
            CRevDocument doc;
            errorReason = string.Empty;
            foreach (Document d in m_partWork.documentRange)
            {
                doc = CRevDocument.get(d);
                // Example: a main standard of 2 and another ranged document with 3 give false with
                // the reason text. An empty document range returns true.
                if (stdId != doc.gasStandard)
                {
                    errorReason = CRevString.localStr(74110, "Gas calculation standards differ");
                    return false;
                }
            }
            return true;
        }
	}
}
