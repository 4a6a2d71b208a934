using System;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Base class for all calculations
	/// Override various functions in the actual calculations
	/// </summary>
	public abstract class CRevVentCalculationBase : CRevCalculationBase
	{
		/// <summary>
		/// Defines if the calculation is analysis pipe calculation
		/// </summary>
		protected virtual bool isFlowAnalysis { get { return false; } }
		private CRevDuctWorkNew m_ductWork;

		/// <summary>
		/// Returns the ducktwork object for calculation
		/// </summary>
		protected CRevDuctWorkNew ductWork
		{
			get
			{
				if (m_ductWork == null && m_partWork != null)
				{
					// The cast throws if the part work is not duct work; the result is cached
					// after the first successful read.
					m_ductWork = (CRevDuctWorkNew)m_partWork;
				}
				return m_ductWork;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uiApp">Revit UIApplication class</param>
		/// <param name="np">network provider for this calculation</param>
		protected CRevVentCalculationBase(UIApplication uiApp, IRevNetworProvider np)
			: base(uiApp, np)
		{ }

		/// <summary>
		/// Creates the duct work of the network: the branch or the whole system, without the
		/// connections to external neighbours.
		/// </summary>
		protected override CRevPartWorkNew createPartWork(CRevNetworkNew network)
		{
			CRevDuctWorkNew work = new CRevDuctWorkNew(m_mainDocument.document, network);
			if (branchCalculation)
			{
				work.setRange(mrvNetwork.calculationRange.brSelectionRange);
			}
			else
			{
				work.setRange(mrvNetwork.calculationRange.whole_System);
			}
			work.isFlowAnalysis = isFlowAnalysis;
			work.removeExternalNeighbourConnectors();
			GC.KeepAlive(this);
			return work;
		}

		/// <summary>
		/// Balances the duct network (balancing, pressure drop, flow analysis and sound
		/// calculation; the duct work's flags tell which). On failure the engine's error and the
		/// warnings are shown.
		/// </summary>
		protected override unsafe bool runCalculation()
		{
			CMrvDwpNetwork* network = ductWork.calculationNetwork();
			if (!network->balance(GalbeFenModule.activeAddIn.WindowHandle))
			{
				if (network->calculationError())
				{
					network->showError(GalbeFenModule.activeAddIn.WindowHandle);
				}
				ductWork.showNetworkResults(m_uiApp, calculationReportType, false, true);
				GC.KeepAlive(this);
				return false;
			}
			return true;
		}

		protected override unsafe void setCalculationStandard()
		{
			// The ventilation standard from the main document is cast to the network's standard
			// id, so both enums must keep matching values.
			CRevCOMAPIWrapper.dwpCalculationNetworkSetCalculationStdId(ductWork.calculationNetwork(), (CMrvDwpNetwork.dpCalculationStdId)m_mainDocument.ventStandard);
			GC.KeepAlive(this);
		}
	}
}
