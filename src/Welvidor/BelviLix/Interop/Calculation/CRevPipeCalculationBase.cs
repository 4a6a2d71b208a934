using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Base class for all calculations
	/// Override various functions in the actual calculations
	/// </summary>
	public abstract class CRevPipeCalculationBase : CRevCalculationBase
	{
		private CRevPipeWorkNew m_pipeWork;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uiApp">Revit UIApplication class</param>
		/// <param name="np">network provider for this calculation</param>
		protected CRevPipeCalculationBase(UIApplication uiApp, IRevNetworProvider np)
			: base(uiApp, np)
		{ }

		/// <summary>
		/// Returns the pipework object for calculation
		/// </summary>
		protected CRevPipeWorkNew pipeWork
		{
			get
			{
				if (m_pipeWork == null && m_partWork != null)
				{
					// The cast throws if the part work is not pipe work; the result is cached
					// after the first successful read.
					m_pipeWork = (CRevPipeWorkNew)m_partWork;
				}
				return m_pipeWork;
			}
		}

		/// <summary>
		/// Writes the new sizes to every document of the network; the errors and warnings found
		/// are shown in the BCF report.
		/// </summary>
		/// <returns>False when a document could not be resized</returns>
		protected bool resize()
		{
			return updateDocuments(resizeOneDoc);
		}

		/// <summary>
		/// resize one document only (doc)
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		protected bool resizeOneDoc(Document doc, CRevOperationResult result)
		{
			CRevCustomTransaction trans = null;
			CRevResolveError failure = null;
			try
			{
				failure = new CRevResolveError();
				trans = new CRevCustomTransaction(failure, doc);
				// Silent mode lets the failure processor collect failed elements for checkErrors
				// instead of showing Revit dialogs.
				trans.silentMode = true;
				trans.Start("Sizing");
				// Returning early leaves the transaction uncommitted; the finally block disposes
				// it, which rolls back the sizing.
				if (!pipeWork.resize(doc))
				{
					GC.KeepAlive(this);
					return false;
				}
				result.append(pipeWork.sizingResult);
				pipeWork.disconnectFaultyPartsFromDoc(doc, result);
				if (!pipeWork.updateNodeNumbers(doc, false))
				{
					pipeWork.stopProgressBar();
					GC.KeepAlive(this);
					return false;
				}
				// Reconnecting and the error checks run only after a commit, so they see the sized
				// model and the failures gathered during the commit.
				if (trans.Commit() != TransactionStatus.Committed)
				{
					pipeWork.stopProgressBar();
					GC.KeepAlive(this);
					return false;
				}
				// Runs after the commit, outside the transaction that was just closed.
				pipeWork.reconnectConnectors(doc, Domain.DomainPiping);
				pipeWork.updateIndexRouteParam(doc);
				checkErrors(result, failure, doc);
				// Check connection errors.
				checkConnectionErrors(result);
			}
			finally
			{
				if (trans != null)
				{
					trans.Dispose();
				}
			}
			return true;
		}
	}
}
