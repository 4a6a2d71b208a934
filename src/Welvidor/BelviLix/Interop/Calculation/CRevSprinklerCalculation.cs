/*
 * Runs a sprinkler network calculation through the native engine and shows its report;
 * CRevSprinklerSizing is the sizing counterpart. The native options pointer starts null and is
 * given to the pipe work when the report is shown. It is released in finalizeNative, which is
 * reached both from Dispose() and from the finalizer. The options, standard and report-settings
 * hooks are left empty, and branchCalculation returns false.
 */
using System;

using Welvidor.RevitAPI;

using CADInteropMrv;

using Welvidor;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{
	public class CRevSprinklerCalculation : CRevSprinklerCalculationBase, IDisposable
	{
		unsafe protected CMrvSprinklerCalculationOptions* m_calculationOptions;

		// Default: false
		protected bool m_isDrySprinkler;

		public unsafe CRevSprinklerCalculation( UIApplication uiApp, IRevNetworProvider np )
		: base( uiApp, np )
		{
			m_calculationOptions = null;
			// False marks this as a calculation rather than a sizing run, while
			// CRevSprinklerSizing sets it to true.
			m_isSprinklerSizing = false;
			// Defaults to wet sprinkler
			m_isDrySprinkler = false;
		}


		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( bool disposing )
		{
			this.destruct();
		}

		public void Dispose()
		{
			Dispose(true);
			// After an explicit Dispose() the finalizer no longer runs, so the native release is
			// reached only through this call.
			GC.SuppressFinalize(this);
		}

		~CRevSprinklerCalculation()
		{
			Dispose(false);
		}

		private void destruct()
		{
			this.finalizeNative();
		}

		private unsafe void finalizeNative()
		{
			if ( m_calculationOptions != null )
			{
				Module1.azjq( m_calculationOptions, 1u );
			}
			// KeepAlive keeps this object reachable until the native call above has returned, so
			// the finalizer cannot run while the pointer is still in use.
			GC.KeepAlive( this );
		}

		#region Attributes
		// Is false
		protected override bool branchCalculation
		{
			get
			{
				return false;
			}
		}
		
		protected override int calculationReportType
		{
			get
			{
				return CMrvReportTypes.REPORT_TYPE_SPRINKLER_SYSTEM;
			}
		}
		
		protected override string transactionText
		{
			get
			{
				return CRevString.localStr( 48182,
					"Sprinkler calculation" );
			}
		}

		protected bool isDrySystem
		{
			get
			{
				return m_isDrySprinkler;
			}
		}
		
		#endregion // Attributes

		#region Overridden methods
		protected override bool updateParametersOfGroupedElements()
		{
			return true;
		}


		protected override void setCalculationOptions()
		{
		}
		
		protected override void setCalculationStandard()
		{
		}

		/// <summary>
		/// Calculates the sprinkler network; on failure the engine's error and the warnings are
		/// shown.
		/// </summary>
		unsafe protected override bool runCalculation()
		{
			// If the engine reports no success, its error is shown only when it flags one. The
			// network results with their warnings are shown in either case before false is
			// returned.
			if (!pipeWork.calculationNetwork()->calculate(GalbeFenModule.activeAddIn.WindowHandle))
			{
				if (pipeWork.calculationNetwork()->calculationError())
				{
					pipeWork.calculationNetwork()->showError(GalbeFenModule.activeAddIn.WindowHandle);
				}
				pipeWork.showNetworkResults(m_uiApp, calculationReportType, false, true);
				return false;
			}
			return true;
		}

		unsafe protected override bool showCalculationReport()
		{
			// m_partWork must be a CRevPipeWorkNew here; any other type leaves pipework null, and
			// the assignment below throws.
			CRevPipeWorkNew pipework = m_partWork as CRevPipeWorkNew;
			pipework.sprinklerCalculationOptions = m_calculationOptions;
			
			return m_partWork.showNetworkResults(
				m_uiApp,
				calculationReportType,
				false,
				false );
		}
		
		protected override void setReportUnits()
		{
		}

		protected override void setExistingCalculationReportSettings()
		{
		}

		protected override void writeCalculationReportSettingsToRegistry()
		{
		}
		#endregion

	}
}
