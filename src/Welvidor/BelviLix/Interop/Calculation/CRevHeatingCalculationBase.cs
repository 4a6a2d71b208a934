/*
 * Sets up heating pipe calculations. createPartWork builds a pipe work limited to hydronic supply
 * and return systems. The base calculate run calls it first and, once the calculation network
 * exists, calls setCalculationStandard to pass the main document's piping standard to the engine.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using mrvNetwork;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Base class for all calculations
	/// Override various functions in the actual calculations
	/// </summary>
	public abstract class CRevHeatingCalculationBase : CRevPipeCalculationBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uiApp">Revit UIApplication class</param>
		/// <param name="np">network provider for this calculation</param>
		protected CRevHeatingCalculationBase(UIApplication uiApp, IRevNetworProvider np)
			: base(uiApp, np)
		{ }
		/// <summary>
		/// Creates heating specific calculation part work
		/// </summary>
		/// <param name="network"></param>
		/// <returns></returns>
		protected override CRevPartWorkNew createPartWork(CRevNetworkNew network)
		{
			CRevPipeWorkNew pipeWork = null;
			ERevFaultyElementException elementMissingException = null;
			CRevPipeWorkNew retVal = null;
			pipeWork = new CRevPipeWorkNew(this.m_mainDocument.document, network);
			retVal = pipeWork;
			// branchCalculation comes from the concrete subclass: true limits the work to the
			// selected branch, false takes the whole system.
			if (branchCalculation)
			{
				pipeWork.setRange(calculationRange.brSelectionRange);
			}
			else
			{
				pipeWork.setRange(calculationRange.whole_System);
			}
			pipeWork.removeExternalNeighbourConnectors();
			pipeWork.addValidSystem(MEPSystemClassification.ReturnHydronic);
			pipeWork.addValidSystem(MEPSystemClassification.SupplyHydronic);
			pipeWork.setSystemType(0);
			try
			{
				// A false fetch result or a faulty element returns null, so calculate stops before
				// any network is built; a faulty element is first shown to the user.
				if (!pipeWork.fetchPipingSystems())
				{
					GC.KeepAlive(this);
					return null;
				}
			}
			catch (ERevFaultyElementException ex)
			{
				elementMissingException = ex;
				CRevUtil.showElementError(m_uiApp, elementMissingException.document, elementMissingException.elementId, elementMissingException.Message);
				GC.KeepAlive(this);
				return null;
			}
			return retVal;
		}

		protected override unsafe void setCalculationStandard()
		{
			// Runs only after createCalculationNetwork succeeded, so the calculation network
			// exists.
			CRevCOMAPIWrapper.pwpCalculationNetworkSetCalculationStdId(pipeWork.calculationNetwork(), (CMrvPwpNetwork.dpCalculationStdId)m_mainDocument.pipingStandard);
			GC.KeepAlive(this);
		}
	}
}
