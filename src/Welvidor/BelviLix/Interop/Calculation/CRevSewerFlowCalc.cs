using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;



// 25.50 #13940
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Document;
using Welvidor.BelviLix.Common.Element;


namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Sewer flow calculation over a piping network; owns the native options block and frees it on
	/// dispose or finalization.
	/// </summary>
	public class CRevSewerFlowCalc : CRevPipeCalculationBase, IDisposable
	{
		/// <summary>
		/// Native options; null until set elsewhere, and every read must check for null first.
		/// </summary>
		unsafe private CMrvFlowCalcOptions* m_sewerCalcOptions;
		
		public unsafe CRevSewerFlowCalc( UIApplication uiApp, IRevNetworProvider np )
		: base( uiApp, np )
		{
			m_sewerCalcOptions = null;
		}

		
		unsafe protected override bool branchCalculation
		{
			get
			{
				// With no options allocated the calculation always runs over the whole network.
				return m_sewerCalcOptions != null && m_sewerCalcOptions->calculationRange == mrvNetwork.calculationRange.RANGE_BRANCH;
			}
		}
		
		protected override int calculationReportType
		{
			get
			{
				return CADInteropMrv.MrvReportTypes.REPORT_TYPE_FLOW_CALCULATION;
			}
		}
		
		protected override string transactionText
		{
			get
			{
				return CRevString.localStr( 62602, "Sewer network sizing" );
			}
		}
		
		// Create a part
		protected override CRevPartWorkNew createPartWork( CRevNetworkNew network )
		{
			CRevPipeWorkNew partWork = null;
		
			partWork = new CRevPipeWorkNew( m_mainDocument.document, network );
			
			// Create a calculation part
			CRevPartWorkNew calcPartWork = partWork;
			
			partWork.isSewerFlowCalc = true;
			
			// The range must be set before fetching systems so the work matches what the options
			// ask for.
			if ( branchCalculation )
			{
				partWork.setRange( mrvNetwork.calculationRange.RANGE_BRANCH );
			}
			else
			{
				partWork.setRange( mrvNetwork.calculationRange.RANGE_NETWORK );
			}
			
			
			
			/// Remove external neighbours, do not calculate connected branches!
			partWork.removeExternalNeighbourConnectors();
			
			// A sanitary network is accepted here and switched to the sewer system type
			// for the engine.
			if ( network.containsSystemClassification( MEPSystemClassification.Sanitary ) )
			{
				partWork.addValidSystem( MEPSystemClassification.Sanitary );
				partWork.setSystemType( CADInteropMrv.MrvSystemTypes.SYSTEM_TYPE_SEWER );
			}

			// 25.50 #13940:
			// Catch ERevFaultyElementException and show a message about the faulty element
			try
			{
				// A false result means no usable systems; null tells the base class not to
				// calculate.
				if ( !partWork.fetchPipingSystems() )
				{
					return null;
				}
			}
			catch ( ERevFaultyElementException e )
			{
				// Faulty elements are reported to the user and abort creation instead of
				// propagating.
				CRevUtil.showElementError( m_uiApp, e.document, e.elementId, e.Message );
				return null;
			}

			return calcPartWork;
		}
	
		unsafe protected override bool runCalculation()
		{
			// Network calculation
			IntPtr h = GalbeFenModule.activeAddIn.WindowHandle;
			bool success = Module1.bdao(
				pipeWork.calculationNetwork(),
				(HWND__*)h.ToPointer() );
			// On failure the engine's own failure dialog is shown when one applies, then the flow
			// report, so the user sees why.
			if ( !success )
			{
				if ( Module1.bcfc(
					(CMrvXwpNetwork*)pipeWork.calculationNetwork() ) )
				{
					var prtHandle = GalbeFenModule.activeAddIn.WindowHandle;
					Module1.bcfb( 
						(CMrvXwpNetwork*)pipeWork.calculationNetwork(),
						(HWND__*)prtHandle.ToPointer() );
				}
				
				pipeWork.showNetworkResults(
					m_uiApp,
					CADInteropMrv.MrvReportTypes.REPORT_TYPE_FLOW_CALCULATION,
					false,
					true );
				
				return false;
			}
			return true;
		}
		
		
		protected override bool updateToProject()
		{
			// After successful calculation the results are set to all the pipes of the network.
			// Next task is to copy the resulting pressure values to local variables of all Revit pipes, fittings and accessories.
			// Because each of the connected systems is handled in own transaction this must be done for each document separately.

			using ( CRevThreadedProgressBar progressBar = new CRevThreadedProgressBar() )
			{
				string sLabel = CRevString.localStr( 62604, "Update sewer network flow values:" );
				progressBar.start( 0, pipeWork.elemCount, 1, "", sLabel, false );
				
				// Executing the same function in all connected projects in the network
				Func<Document, CRevThreadedProgressBar, bool> function = updateToDoc;
				// Stops at the first document whose update returns false; later documents are left
				// untouched.
				bool success = pipeWork.documentRange.ExecuteUntil( function, progressBar );
				
				// updateToDoc may already have stopped the bar, so stop only if still running.
				if ( progressBar.isStarted() )
				{
					progressBar.stop();
				}
				return success;
			}
		}
		
		// To fix bug #13288
		protected override bool updateParametersOfGroupedElements()
		{
			// Grouped elements need no separate parameter pass for this calculation.
			return true;
		}
		
		protected bool updateToDoc( Document doc, CRevThreadedProgressBar progressBar )
		{
			try
			{
				// This does the actual update
				pipeWork.updateSewerPipingParameters( doc, progressBar );

				// Node numbers are written after the flow values; a failure here fails the whole
				// update.
				if ( !pipeWork.updateNodeNumbers( doc ) )
				{
					return false;
				}
			}
			catch ( ERevFaultyElementException e )
			{
				// 25.50 #13940:
				// Show a message about the faulty element

				if( m_multiTransactionGroup != null
				 && m_multiTransactionGroup.GetStatus() == TransactionStatus.Started )
				{
					m_multiTransactionGroup.RollBack();
				}

				if ( progressBar.isStarted() )
				{
					progressBar.stop();
				}

				CRevUtil.showElementError( m_uiApp, e.document, e.elementId, e.Message );
				return false;
			}
			
			return true;
		}
		
		// Check compatibility
		protected override bool checkStandardCompatibility( ref string errorReason )
		{
			// Sewer standards
			errorReason = string.Empty;
			int sewerStandard = m_mainDocument.sewerStandard;

			CRevDocument revDoc = null;
			// All connected documents must share the main document's sewer standard, otherwise
			// results would mix standards.
			foreach ( Document doc in this.m_partWork.documentRange )
			{
				revDoc = CRevDocument.get( doc );
				if ( sewerStandard != revDoc.sewerStandard )
				{
					errorReason = CRevString.localStr( 74108, "Sewer standards differ" );
					return false;
				}
			}
			
			return true;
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

		~CRevSewerFlowCalc()
		{
			Dispose(false);
		}

		private void destruct()
		{
			// Dispose and the finalizer both land here; the null check avoids freeing an unset
			// pointer.
			this.finalizeNative();
		}

		private unsafe void finalizeNative()
		{
			if ( m_sewerCalcOptions != null )
			{
				Module1.delete( m_sewerCalcOptions, 16u );
			}
			// Keeps this object reachable until the native free has finished.
			GC.KeepAlive( this );
		}
	}
}
