/*
 * Prepares and tears down the environment around a command on one Revit document. initApplication
 * and initOperation check demand lists in provider order and stop at the first null or failed
 * result, passing a failure's last message to the message handler. initProject refuses family
 * documents, checks the view, the document and the parameters, then runs the registered
 * conversions. finishOperation comes after initOperation: it resets the virtual data when that
 * data is not needed beyond the command, restores the UI culture and runs the end check of the
 * finite-scope demand that initOperation kept.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	public partial class CRevMCEnvironmentManager : IDisposable
	{
		private Document m_document;
		private unsafe CRevDocument m_rDocument;
		private unsafe CRevCommandWrapper* m_commandWrapper;
		private System.Globalization.CultureInfo m_RevitCulture;
		/// <summary>
		/// Last finite-scope demand seen by initOperation; if several are present, the later one
		/// wins. finishOperation checks it again.
		/// </summary>
		private IRevFiniteScopeDemand m_endScopeDemand;
		/// <summary>
		/// Receives code-and-text messages for every reported failure. It is never null after
		/// construction, since both constructors fall back to CRevDefaultErrorMsgHandler.
		/// </summary>
		private IRevMessageHandler m_msgHandler;

		public CRevMCEnvironmentManager(Document doc, IRevMessageHandler msgHandler)
		{
			m_document = doc;
			m_rDocument = CRevDocument.get(doc);
			m_msgHandler = msgHandler;
			if (m_msgHandler == null)
				m_msgHandler = new CRevDefaultErrorMsgHandler();
		}

		public CRevMCEnvironmentManager(Document doc)
		{
			m_document = doc;
			m_rDocument = CRevDocument.get(doc);
			m_msgHandler = new CRevDefaultErrorMsgHandler();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool initApplication(IRevEnvironmentDemandProvider demandProvider)
		{
			CRevOperationResult opResult = null;
			bool bRes;
			CRevResultMessage msg = null;
			IRevEnvironmentDemand demand = null;

			// Parameter value state is reset before any demand runs, even when a demand then
			// fails.
			CParameterValueManager.instance.reset();

			foreach (IRevEnvironmentDemand demand_loopVar in demandProvider.applicationDemands)
			{
				demand = demand_loopVar;
				opResult = demand.checkDemand(m_document);
				// A null result fails the call without adding any message.
				if (opResult == null)
				{
					GC.KeepAlive(this);
					return false;
				}

				if (!opResult.isOverallSuccess)
				{
					msg = opResult.lastResultMessage;
					m_msgHandler.addMessage(msg.code, msg.message);

					GC.KeepAlive(this);
					return false;
				}
			}

			return true;
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public bool initProject()
		{
			// Family documents are refused with message 22468 before any view or document check
			// runs.
			if (m_document.IsFamilyDocument)
			{
				m_msgHandler.addMessage(22468, "This function works only with project documents");
				GC.KeepAlive(this);
				return false;
			}

			UIDocument uidocument = new UIDocument(m_document);

			CRevView.checkValidView(uidocument);

			// Also returns false
			if (!checkDocument(m_document))
				return false;

			if (!m_rDocument.checkParameters())
			{
				GC.KeepAlive(this);
				return false;
			}

			bool bRes;
			// The conversion manager is disposed when the block ends, after convertAll has handled
			// the four conversions added here.
			using (CRevConversionManager convManager = new CRevConversionManager(m_document))
			{
				// Implement conversions
				CRevInsulationConv insulationConv = new CRevInsulationConv(m_document);
				CRevParameterConv paramConv = new CRevParameterConv(m_document);
				CRevMiscellaneousConv miscConv = new CRevMiscellaneousConv(m_document);
				CRevAirSystemConversion aionv = new CRevAirSystemConversion(m_document);
				convManager.addConvertable(insulationConv);
				convManager.addConvertable(paramConv);
				convManager.addConvertable(miscConv);
				convManager.addConvertable(aionv);

				convManager.convertAll();

				GC.KeepAlive(this);
				bRes = true;
			}
			return bRes;
		}

		/// <summary>
		/// Checks the command's environment demands in provider order, like initApplication; the
		/// finite-scope one is kept for finishOperation, and the UI culture for restoreLanguage.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool initOperation(IRevEnvironmentDemandProvider demandProvider)
		{
			setLanguage();

			foreach (IRevEnvironmentDemand demand in demandProvider.environmentDemands)
			{
				CRevOperationResult opResult = demand.checkDemand(m_document);
				if (opResult == null)
					return false;

				if (!opResult.isOverallSuccess)
				{
					CRevResultMessage msg = opResult.lastResultMessage;
					m_msgHandler.addMessage(msg.code, msg.message);
					return false;
				}

				if (demand is IRevFiniteScopeDemand endScopeDemand)
					m_endScopeDemand = endScopeDemand;
			}

			return true;
		}

		public unsafe void finishOperation()
		{
			CRevOperationResult opResult = null;
			CRevResultMessage msg = null;
			// The virtual data is touched only while the Revit document is still valid, so the
			// rest of the cleanup still runs after the document has gone.
			if (m_rDocument != null && m_rDocument.document.IsValidObject)
			{
				if (!m_rDocument.virtualData.virtualDbNeededOutOfCommandScope)
				{
					m_rDocument.virtualData.setSupportAllCategories();
				}
			}

			if (m_commandWrapper != null)
			{
				NativeMethods.deleteCommandWrapper(m_commandWrapper, 1u);
			}

			restoreLanguage();

			if (m_endScopeDemand != null)
			{
				opResult = m_endScopeDemand.checkEndDemand(m_rDocument.document);
				// A null end result is tolerated here, unlike in the init methods, and a failure
				// is only reported, not returned.
				if (opResult != null && !opResult.isOverallSuccess)
				{
					msg = opResult.lastResultMessage;
					m_msgHandler.addMessage(msg.code, msg.message);
				}
			}

			GC.KeepAlive(this);
		}

		public void restoreLanguage()
		{
			if (m_RevitCulture != null)
			{
				// Restore previous culture
				System.Threading.Thread.CurrentThread.CurrentUICulture = m_RevitCulture;
			}

			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool checkDocument(Document doc)
		{
			// A null document fails without a message; a missing project information element fails
			// with message 830.
			if (doc == null)
				return false;

			if (doc.ProjectInformation == null)
			{
				m_msgHandler.addMessage(830, "Command cannot be executed. Project information element does not exist.");
				GC.KeepAlive(this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only the disposing path reaches destruct.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			if (disposing)
				this.destruct();
			return;
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
			return;
		}
		private void destruct()
		{
			return;
		}
	}
}
