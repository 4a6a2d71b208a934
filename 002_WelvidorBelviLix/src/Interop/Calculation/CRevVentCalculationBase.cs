using System;
using Autodesk.Revit.UI;
using MCREV_Common;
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

		protected override unsafe void setCalculationStandard()
		{
			// The ventilation standard from the main document is cast to the network's standard
			// id, so both enums must keep matching values.
			CRevCOMAPIWrapper.dwpCalculationNetworkSetCalculationStdId(ductWork.calculationNetwork(), (CMrvDwpNetwork.dpCalculationStdId)m_mainDocument.ventStandard);
			GC.KeepAlive(this);
		}
	}
}
