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
	public abstract class CRevSprinklerCalculationBase : CRevPipeCalculationBase
	{
		/// <summary>
		/// Returns if the calculation is sprinkler set sizing
		/// </summary>
		protected bool m_isSprinklerSizing;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uiApp">Revit UIApplication class</param>
		/// <param name="np">network provider for this calculation</param>
		protected CRevSprinklerCalculationBase(UIApplication uiApp, IRevNetworProvider np)
			: base(uiApp, np)
		{ }

		/// <summary>
		/// Creates sprinkler specific calculation part work
		/// </summary>
		/// <param name="network"></param>
		/// <returns></returns>
		protected override CRevPartWorkNew createPartWork(CRevNetworkNew network)
		{
			CRevPipeWorkNew pipeWork = null;
			ERevFaultyElementException elementMissingException = null;
			CRevPipeWorkNew retVal = null;
			pipeWork = new CRevPipeWorkNew(m_mainDocument.document, network);
			// Sprinkler set sizing comes from the derived class, but the sizing-or-calculation
			// flag is always true for this discipline.
			pipeWork.isSprinklerSizing = m_isSprinklerSizing;
			pipeWork.isSprinklerSizingOrCalc = true;
			retVal = pipeWork;

			if (branchCalculation)
			{
				pipeWork.setRange(calculationRange.brSelectionRange);
			}
			else
			{
				pipeWork.setRange(calculationRange.whole_System);
			}

			pipeWork.removeExternalNeighbourConnectors();
			// Only wet fire protection systems are collected.
			pipeWork.addValidSystem(MEPSystemClassification.FireProtectWet);
			// System type 4 is the sprinkler code; heating uses 0 and water uses 1.
			pipeWork.setSystemType(4);
			try
			{
				// Null means no network was built; callers must check for it before sizing.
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
			// Sprinklers take the general piping standard from the main document, the same as
			// heating.
			CRevCOMAPIWrapper.pwpCalculationNetworkSetCalculationStdId(pipeWork.calculationNetwork(), (CMrvPwpNetwork.dpCalculationStdId)m_mainDocument.pipingStandard);
			GC.KeepAlive(this);
		}
	}
}
