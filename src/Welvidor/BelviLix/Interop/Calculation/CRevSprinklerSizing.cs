/*
 * Sizes sprinkler pipes through the native engine. setCalculationOptions gives the sizing options
 * pointer to the pipe work, runCalculation runs the engine, resize writes the new sizes, and phase
 * 2 refreshes system codes per document. m_isSprinklerSizing is set to true to mark this as a
 * sizing run. The options pointer starts null and is released in finalizeNative, from Dispose() or
 * from the finalizer.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor;

using Welvidor.RevitAPI;

using CADInteropMrv;

using Welvidor.BelviLix.Common.Element;

using Welvidor.BelviLix.Common;



namespace Welvidor.BelviLix.Interop.Calculation
{
	public class CRevSprinklerSizing : CRevSprinklerCalculationBase, IDisposable
	{
		unsafe private CMrvPipeSizingOptions* m_pipeSizingOptions;
		
		public unsafe CRevSprinklerSizing( UIApplication uiApp, IRevNetworProvider np )
		: base( uiApp, np )
		{
			m_pipeSizingOptions = null;
			m_isSprinklerSizing = true;
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( bool disposing )
		{
			this.destruct();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~CRevSprinklerSizing()
		{
			Dispose(false);
		}

		private void destruct()
		{
			this.finalizeNative();
		}

		private unsafe void finalizeNative()
		{
			if ( m_pipeSizingOptions != null )
			{
				Module1.azld( m_pipeSizingOptions, 1u );
			}
			GC.KeepAlive( this );
		}
		
		unsafe protected override bool branchCalculation
		{
			get
			{
				// Branch range applies only when options exist and request RANGE_BRANCH; with a
				// null pointer the result is false.
				return m_pipeSizingOptions != null && m_pipeSizingOptions->calculationRange == mrvNetwork.calculationRange.RANGE_BRANCH;
			}
		}
		
		protected override int calculationReportType
		{
			get
			{
				return CADInteropMrv.MrvReportTypes.REPORT_TYPE_SIZING_CALCULATION;
			}
		}
		
		protected override string transactionText
		{
			get
			{
				return CRevString.localStr( 22408, "Pipe work sizing" );
			}
		}




		
		/// <summary>
		/// Sizes the sprinkler pipes as the pipe work sizing does; on failure the engine's error
		/// and the warnings are shown.
		/// </summary>
		unsafe protected override bool runCalculation()
		{
			if (!pipeWork.calculationNetwork()->calculate(GalbeFenModule.activeAddIn.WindowHandle, true, true, false))
			{
				if (pipeWork.calculationNetwork()->calculationError())
				{
					pipeWork.calculationNetwork()->showError(GalbeFenModule.activeAddIn.WindowHandle);
				}
				// Unlike the sprinkler calculation, this shows the results with report type 0
				// rather than calculationReportType.
				pipeWork.showNetworkResults(m_uiApp, 0, false, true);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the new sizes to the model.
		/// </summary>
		protected override bool updateToProject()
		{
			return resize();
		}

		unsafe protected override void setCalculationOptions()
		{
		  CRevPipeWorkNew pipework = m_partWork as CRevPipeWorkNew;
		  pipework.sprinklerPipeSizingOptions = m_pipeSizingOptions;
		}
		
		protected override bool updateToProjectPhase2()
		{
			// Applies CRevUtil.updateSystemCodes to the part work's detailed elements, one
			// document at a time; the phase reports true whatever those updates do.
			ElementUtils.ExecutePerDocument<CRevDetailedElement>(m_partWork.revElements, CRevUtil.updateSystemCodes);

			return true;
		}
	}
}
