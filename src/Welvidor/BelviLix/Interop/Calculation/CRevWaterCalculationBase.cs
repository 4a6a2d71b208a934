/*
 * Sets up water pipe calculations. createPartWork builds a pipe work restricted to domestic cold
 * water, domestic hot water and hydronic return systems. checkStandardCompatibility rejects a
 * network whose documents use differing water standards. setCalculationStandard hands the main
 * document's piping standard to the engine. The base calculate calls them in this order: part
 * work, compatibility check, calculation network, standard.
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
	public abstract class CRevWaterCalculationBase : CRevPipeCalculationBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uiApp">Revit UIApplication class</param>
		/// <param name="np">network provider for this calculation</param>
		protected CRevWaterCalculationBase(UIApplication uiApp, IRevNetworProvider np)
			: base(uiApp, np)
		{ }

		/// <summary>
		/// Creates waterspecific calculation part work
		/// </summary>
		/// <param name="network"></param>
		/// <returns></returns>
		protected override CRevPartWorkNew createPartWork(CRevNetworkNew network)
		{
			CRevPipeWorkNew pipeWork = null;
			ERevFaultyElementException elementMissingException = null;
			CRevPipeWorkNew retVal = null;
			pipeWork = new CRevPipeWorkNew(m_mainDocument.document, network);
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
			// Unlike the heating setup, hydronic supply is not accepted here; only the return
			// classification is kept beside the domestic water systems.
			pipeWork.addValidSystem(MEPSystemClassification.ReturnHydronic);
			pipeWork.addValidSystem(MEPSystemClassification.DomesticColdWater);
			pipeWork.addValidSystem(MEPSystemClassification.DomesticHotWater);
			pipeWork.setSystemType(1);
			try
			{
				// A false fetch result or a faulty element gives null, and calculate then returns
				// false; the faulty element is shown to the user first.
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
			// Called by calculate only after the calculation network was built; the main
			// document's piping standard is cast to the engine's standard id.
			CRevCOMAPIWrapper.pwpCalculationNetworkSetCalculationStdId(pipeWork.calculationNetwork(), (CMrvPwpNetwork.dpCalculationStdId)m_mainDocument.pipingStandard);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Check that all documents has same water standards.
		/// </summary>
		/// <param name="errorReason"></param>
		/// <returns></returns>
		protected override bool checkStandardCompatibility(ref string errorReason)
		{
			// Cleared first so a passing check leaves the reason empty; calculate shows it in a
			// dialog only when false is returned.
			errorReason = string.Empty;
			int domesticWaterStandard = m_mainDocument.domesticWaterStandard;
			int circulationWaterStandard = m_mainDocument.circulationWaterStandard;
			// Runs after createPartWork, so documentRange is set. Each document must match the
			// main document's domestic and then circulation standard, and the first mismatch ends
			// the check. Example: main domestic 2 and a linked document with 3 gives the domestic
			// message and false.
			foreach (Document doc in m_partWork.documentRange)
			{
				CRevDocument revDoc = CRevDocument.get(doc);
				if (domesticWaterStandard != revDoc.domesticWaterStandard)
				{
					errorReason = CRevString.localStr(74104, "Domestic water standards differ");
					GC.KeepAlive(this);
					return false;
				}
				if (circulationWaterStandard != revDoc.circulationWaterStandard)
				{
					errorReason = CRevString.localStr(74106, "Circulation water standards differ");
					GC.KeepAlive(this);
					return false;
				}
			}
			GC.KeepAlive(this);
			return true;
		}
	}
}
