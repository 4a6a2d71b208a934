using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Base class for all calculations
	/// Override various functions in the actual calculations
	/// </summary>
	public abstract class CRevCalculationBase
	{
		/// <summary>
		/// Internal part handling
		/// </summary>
		protected CRevPartWorkNew m_partWork;
		/// <summary>
		/// Current Revit application
		/// </summary>
		protected UIApplication m_uiApp;
		/// <summary>
		/// Network provider to use for this action
		/// </summary>
		protected IRevNetworProvider m_networkProvider;
		/// <summary>
		/// Cached CRevDocument for the main document where settings are got from
		/// </summary>
		protected CRevDocument m_mainDocument;
		/// <summary>
		/// Groups the model updates of one calculation run (set in calculate).
		/// </summary>
		protected MultiTransactionGroup m_multiTransactionGroup;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uiApp">Revit UIApplication class</param>
		/// <param name="np">network provider for this calculation</param>
		protected CRevCalculationBase(UIApplication uiApp, IRevNetworProvider np)
		{
			if (uiApp == null)
				throw new ArgumentNullException("uiApp");
			if (np == null)
				throw new ArgumentNullException("np");

			m_networkProvider = np;
			m_uiApp = uiApp;
			// Settings are read from the active document, so an active UI document must be open
			// when a calculation is constructed.
			m_mainDocument = CRevDocument.get(m_uiApp.ActiveUIDocument.Document);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Runs the calculation: takes the network from the provider, builds the part work and its
		/// calculation network, calculates, writes the results to the documents as one undo step
		/// and shows the report.
		/// </summary>
		/// <returns>True when the results were written to the project</returns>
		public bool calculate()
		{
			CRevNetworkNew network = null;
			if (!m_networkProvider.tryGetNetwork(ref network) || network == null)
				return false;
			m_partWork = createPartWork(network);
			if (m_partWork == null)
				return false;
			string errorReason = string.Empty;
			if (!checkStandardCompatibility(ref errorReason))
			{
				TaskDialog.Show(CRevString.localStr(1, "BelviLix"), errorReason);
				return false;
			}
			setCalculationOptions();
			if (m_partWork.createCalculationNetwork() != NetworkStatesNew.NetworkOk)
			{
				m_partWork.showFatalErrors();
				return false;
			}
			setCalculationStandard();
			setReportUnits();
			setExistingCalculationReportSettings();
			if (!doPrecalculationActions())
				return false;
			if (!runCalculation())
			{
				updateErrorsAndWarningsToProject(false);
				return false;
			}
			m_multiTransactionGroup = new MultiTransactionGroup(m_partWork.documentRange, transactionText);
			m_multiTransactionGroup.Start();
			bool updated = updateParametersOfGroupedElements() && updateToProject() && updateToProjectPhase2();
			if (m_multiTransactionGroup.GetStatus() == TransactionStatus.Started)
			{
				if (updated)
					m_multiTransactionGroup.Assimilate();
				else
					m_multiTransactionGroup.RollBack();
			}
			if (!updated)
				return false;
			writeCalculationReportSettingsToRegistry();
			setNetworkSelected();
			bool bRet = showCalculationReport();
			GC.KeepAlive(this);
			return bRet;
		}

		/// <summary>
		/// Writes the results to every document of the network with updateDoc, then shows the
		/// errors and warnings found in the BCF report.
		/// </summary>
		/// <returns>False when a document could not be updated or the user cancelled the report</returns>
		protected bool updateDocuments(Func<Document, CRevOperationResult, bool> updateDoc)
		{
			CRevOperationResult result = new CRevOperationResult();
			foreach (Document doc in m_partWork.documentRange)
			{
				if (!updateDoc(doc, result))
					return false;
			}
			if (result.overAllResult == CRevOperationResult.OperationResultCode.Success)
				return true;
			CRevBcfReportStatus status = CRevUtil.showBcfReport(m_uiApp.ActiveUIDocument, result, transactionText, CRevString.localStr(76001, "Errors and Warnings"));
			return status != CRevBcfReportStatus.cancel;
		}

		/// <summary>
		/// True when only the selected branch is sized; false sizes the whole system.
		/// </summary>
		protected abstract bool branchCalculation { get; }
		/// <summary>
		/// Actual action, override in base classes
		/// </summary>
		/// <returns></returns>
		protected abstract CRevPartWorkNew createPartWork(CRevNetworkNew network);
		/// <summary>
		/// Actual action, override in base classes
		/// </summary>
		/// <returns></returns>
		protected abstract bool runCalculation();

		/// <summary>
		/// The default report type 0 is passed to showNetworkResults; derived calculations override
		/// it to select another report.
		/// </summary>
		protected virtual int calculationReportType
		{
			get
			{
				int reportType = 0;
				return reportType;
			}
		}
		/// <summary>
		/// Text in calculation transaction
		/// </summary>
		protected virtual string transactionText
		{
			get
			{
				string sTransactionText = CRevString.localStr(7210, "Sizing");
				GC.KeepAlive(this);
				return sTransactionText;
			}
		}
		/// <summary>
		/// do whatever needed
		/// </summary>
		/// <returns></returns>
		protected virtual bool doPrecalculationActions()
		{
			bool bRet = true;
			return bRet;
		}

		/// <summary>
		/// update calculated elements to Revit project in phase 2
		/// </summary>
		/// <returns></returns>
		protected virtual bool updateToProjectPhase2()
		{
			bool bRet = true;
			return bRet;
		}

		/// <summary>
		/// Set network selected
		/// </summary>
		protected virtual void setNetworkSelected()
		{
			ElementSet elems = null;
			try
			{
				elems = new ElementSet();
				// Elements deleted during sizing are skipped, so only elements still in the model
				// are selected.
				foreach (CRevDetailedElement revEl in m_partWork.revElements)
				{
					if (revEl.element.IsValidObject)
						elems.Insert(revEl.element);
				}
				m_uiApp.ActiveUIDocument.Selection.SetSelection(elems);
			}
			finally
			{
				if (elems != null)
				{
					elems.Dispose();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Show calculation report
		/// </summary>
		/// <returns></returns>
		protected virtual bool showCalculationReport()
		{
			bool bRet = m_partWork.showNetworkResults(m_uiApp, calculationReportType, false, false);
			GC.KeepAlive(this);
			return bRet;
		}

		protected virtual bool updateToProject()
		{
			bool bRet = false;
			return bRet;
		}

		protected virtual bool updateParametersOfGroupedElements()
		{
			bool bRet = false;
			return bRet;
		}

		protected virtual void setCalculationOptions()
		{ }

		protected virtual void setCalculationStandard()
		{ }

		protected virtual void setReportUnits()
		{ }

		protected virtual void setExistingCalculationReportSettings()
		{ }

		protected virtual void writeCalculationReportSettingsToRegistry()
		{ }

		/// <summary>
		/// Search calculated elements that failed from Revit project
		/// add it to error
		/// </summary>
		/// <param name="result"></param>
		/// <param name="failureProcessor"></param>
		/// <param name="doc"></param>
		protected void checkErrors(CRevOperationResult result, CRevResolveError failureProcessor, Document doc)
		{
			// With no result object there is nowhere to report failures, so nothing is done.
			if (result == null)
			{
				return;
			}
			if (failureProcessor != null)
			{
				string resultMessage = null;
				List<object> revElemWorker = null;
				CRevDuctWorkNew ductWork = m_partWork as CRevDuctWorkNew;
				CRevPipeWorkNew pipeWork = m_partWork as CRevPipeWorkNew;
				CRevDetailedElement detailedElement = null;
				CRevDetailedElement neighbourElement = null;
				// An id whose element still exists is reported as disconnected; an id whose
				// element is gone is reported as deleted, with its neighbours.
				foreach (ElementId id in failureProcessor.failedElements())
				{
					Element elem = doc.GetElement(id);
					if (elem != null && elem.IsValidObject)
					{
						revElemWorker = new List<object>();
						revElemWorker.Add(elem);
						// An error is added only when no existing message already references the
						// same elements, so repeated checks do not duplicate it.
						if (!result.containsReferences(revElemWorker))
						{
							result.addResultMessage(CRevString.localStr(22446, "Disconnected elements"), 0,
								CRevResultMessage.ResultType.Error, revElemWorker);
						}
					}
					else
					{
						resultMessage = CRevString.localStr(22448, "Element is deleted");
						// The raw id is appended because the deleted element can no longer be
						// selected from the report.
						resultMessage += " (" + ElemId.GetValue(id) + ")";
						revElemWorker = new List<object>();
						// These casts repeat the ones at the top of the method, so the values are
						// unchanged.
						ductWork = m_partWork as CRevDuctWorkNew;
						pipeWork = m_partWork as CRevPipeWorkNew;
						if (ductWork != null)
						{
							// Find possibly error neighbour elements from network
							long mId = ductWork.idManager.Mapping(id, doc);
							unsafe
							{
								CMrvDwp* Dwp = CRevCOMAPIWrapper.dwpByBranchId(ductWork.calculationNetwork(), mId);
								if (Dwp != null)
								{
									for (int i = 0; i < CRevCOMAPIWrapper.dwpCount(Dwp); i++)
									{
										CMrvDwpSegment* dwpSegment = CRevCOMAPIWrapper.dwpSegment(Dwp, i);
										// Branch ends and branch connections are not elements of
										// their own and are skipped; only ordinary segments can
										// name a neighbour.
										if (dwpSegment == null || CRevCOMAPIWrapper.dwpSegmentIsBranchEnd(dwpSegment) ||
											CRevCOMAPIWrapper.dwpSegmentIsBranchConnection(dwpSegment))
										{
											continue;
										}
										long id2 = CRevCOMAPIWrapper.dwpSegmentUserData(dwpSegment);
										// A user data value of 0 means the segment is not mapped
										// to any element.
										if (id2 != 0)
										{
											detailedElement = ductWork.idManager.Element(id2);
											if ((bool)detailedElement && detailedElement.element.IsValidObject)
											{
												revElemWorker.Add(detailedElement.element);
											}
										}
									}
								}
							}
						}
						else if (pipeWork != null)
						{
							// Find possibly error neighbour elements from network
							long mId = pipeWork.idManager.Mapping(id, doc);
							unsafe
							{
								CMrvPwp* Pwp = CRevCOMAPIWrapper.pwpByBranchId(pipeWork.calculationNetwork(), mId);
								if (Pwp != null)
								{
									for (int i = 0; i < CRevCOMAPIWrapper.pwpCount(Pwp); i++)
									{
										CMrvPwpSegment* PwpSegment = CRevCOMAPIWrapper.pwpSegment(Pwp, i);
										if (PwpSegment == null || CRevCOMAPIWrapper.pwpSegmentIsBranchEnd(PwpSegment) ||
											CRevCOMAPIWrapper.pwpSegmentIsBranchConnection(PwpSegment))
										{
											continue;
										}
										long id2 = CRevCOMAPIWrapper.pwpSegmentUserData(PwpSegment);
										if (id2 != 0)
										{
											neighbourElement = pipeWork.idManager.Element(id2);
											if ((bool)neighbourElement && neighbourElement.element.IsValidObject)
											{
												revElemWorker.Add(neighbourElement.element);
											}
										}
									}
								}
							}
						}
						// Without neighbours, a deleted-element message is written without
						// element references.
						if (revElemWorker.Count > 0)
						{
							resultMessage += "\n" + CRevString.localStr(22449, "Neighbour elements are added to components list.");
							if (!result.containsReferences(revElemWorker))
							{
								result.addResultMessage(resultMessage, 0,
									CRevResultMessage.ResultType.Error, revElemWorker);
							}
						}
						else
						{
							result.addResultMessage(resultMessage, 0, CRevResultMessage.ResultType.Error);
						}
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Check errors.
		/// </summary>
		/// <param name="result"></param>
		protected void checkConnectionErrors(CRevOperationResult result)
		{
			// The flag is reset for each curve element below, so its starting value only matters
			// when there are no elements.
			bool unConnectionExists = true;
			CRevPipeWorkNew pipeWork = m_partWork as CRevPipeWorkNew;
			if (pipeWork != null)
			{
				foreach (CRevDetailedElement revEle in m_partWork.revElements)
				{
					// Connector state is refreshed first, because the model may have changed in
					// the sizing transaction.
					revEle.refresh();
					if (!revEle.isValid)
						continue;
					// Only curves (pipes) are checked; fittings and equipment are skipped.
					if (!revEle.isCurve())
						continue;

					List<object> revElemWorker = new List<object>();
					CRevDetailedElement neighbourElement = null;
					revElemWorker.Add(revEle.element);
					unConnectionExists = false;
					foreach(CRevConnector conn in revEle.connectors.connectorsByConnectionState(CRevConnectionState.UnConnected))
					{
						if (pipeWork != null)
						{
							long id = pipeWork.idManager.Mapping(revEle);
							unsafe
							{
								CMrvPwp* Pwp = CRevCOMAPIWrapper.pwpByBranchId(pipeWork.calculationNetwork(), id);
								if (Pwp != null)
								{
									// Check also the id number. It seams that there could be only one "Unconnected segment" causing doubling for all elements that has connection point.
									for (int i = 0; i < CRevCOMAPIWrapper.pwpCount(Pwp); i++)
									{
										CMrvPwpConnectionPort* port = CRevCOMAPIWrapper.pwpConnectionPort(Pwp, i);
										// Matching the port to this connector's id stops one
										// shared unconnected segment from being reported for every
										// element with a connection point.
										if (port != null && CRevCOMAPIWrapper.pwpConnectionPortElementId(port) == conn.connector.Id)
										{
											CMrvPwpSegment* PwpSegment = CRevCOMAPIWrapper.pwpConnectionPortSegment(port);
											if (PwpSegment == null)
											{
												continue;
											}
											// An unconnected connector counts only when its port
											// has a segment in the calculation network.
											unConnectionExists = true;
											if (CRevCOMAPIWrapper.pwpSegmentIsBranchEnd(PwpSegment) || CRevCOMAPIWrapper.pwpSegmentIsBranchConnection(PwpSegment))
											{
												continue;
											}
											long id2 = CRevCOMAPIWrapper.pwpSegmentUserData(PwpSegment);
											if (id2 != 0)
											{
												neighbourElement = pipeWork.idManager.Element(id2);
												if ((bool)neighbourElement && neighbourElement.element.IsValidObject)
												{
													revElemWorker.Add(neighbourElement.element);
												}
											}
										}
									}
								}
							}
						}
					}
					// The message lists the curve first, followed by any neighbours found through
					// its open connectors.
					if (unConnectionExists == true)
					{
						if (!result.containsReferences(revElemWorker))
						{
							result.addResultMessage(CRevString.localStr(22446, "Disconnected elements"), 0,
								CRevResultMessage.ResultType.Error, revElemWorker);
						}
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Check that calculation standard setting is valid to this calculation
		/// </summary>
		/// <param name="errorReason">Set error reason, if any found. If none found, should be empty</param>
		/// <returns></returns>
		protected virtual bool checkStandardCompatibility(ref string errorReason)
		{
			bool ret = true;
			return ret;
		}
		/// <summary>
		/// Update all errors from calculation to Revit project. Run only if calculation run fails
		/// </summary>
		/// <param name="skipVentilSizing"></param>
		/// <returns></returns>
		protected bool updateErrorsAndWarningsToProject(bool skipVentilSizing)
		{
			// The flag is passed through so the part work can leave valve sizing errors out.
			bool bRet = m_partWork.updateErrorsAndWarnings(skipVentilSizing);
			GC.KeepAlive(this);
			return bRet;
		}
		/// <summary>
		/// The registry value name under which calculation report settings are stored.
		/// </summary>
		private static string sm_calculationReportRegistryKeyValue = "CalculationReportSettings";
	}
}
