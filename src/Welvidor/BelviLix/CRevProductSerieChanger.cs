/*
 * Changes the duct or pipe type of a selection of Revit elements and re-types the connected
 * fittings and taps to match the new type's routing preferences. The constructors store the
 * element list and document and wrap each element in a CRevDetailedElement; isChangeable can then
 * narrow that list in place to elements of a given source type. The change methods walk the
 * wrapped elements, call changeType, count changes in m_changedElements and log problems into
 * m_result. The fields m_result, m_failProcessor and the new curve types are set only by the pipe
 * and duct constructors, so the methods that use them rely on one of those two constructors.
 * startProgressBar and stopProgressBar bracket each batch, and handleFailures reports Revit
 * failures against m_currentElement.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
	public partial class CRevProductSerieChanger
	{
		/// <summary>
		/// Constructor with list of elements.
		/// </summary>
		/// <param name="elementList">Element list to be changed.</param>
		public CRevProductSerieChanger(List<Element> elementList)
		{
			// The caller's list is stored by reference, so any later narrowing by isChangeable
			// empties and refills that same list.
			m_elementList = elementList;
			if (elementList == null || elementList.Count == 0)
			{
				throw new ArgumentException("Element list can't be empty or null with this overload.", "elementList");
			}

			m_changedElements = 0;
			// The document comes from the first element, so every element is assumed to belong to
			// that one document.
			m_document = elementList[0].Document;
			m_selDetailElements = new List<CRevDetailedElement>();

			foreach (Element elem in m_elementList)
			{
				using (CRevDetailedElement detailElem = new CRevDetailedElement(elem))
				{
					m_selDetailElements.Add(detailElem);
				}
			}
		}

		/// <summary>
		/// Constructor with new pipe type and list of elements.
		/// Used when change pipe type
		/// </summary>
		/// <param name="newPipeType">New pipe type.</param>
		/// <param name="elementList">List of elements to be changed.</param>
		public CRevProductSerieChanger(PipeType newPipeType, List<Element> elementList)
		{
			m_elementList = elementList;
			if (newPipeType == null)
			{
				throw new ArgumentNullException("newDuctType cannot be null. Perhaps you should use another ctor overload.", "newDuctType");
			}
			// The duct type stays unset with this overload, so only pipe-based changes have a
			// replacement type to use.
			m_newPipeType = new CRevCurveType(newPipeType);
			m_document = newPipeType.Document;
			m_changedElements = 0;
			m_failProcessor = new CRevResolveError();
			m_result = new CRevOperationResult();
			m_changedDetailElements = new List<CRevDetailedElement>();
			m_selDetailElements = new List<CRevDetailedElement>();

			foreach (Element elem in m_elementList)
			{
				using (CRevDetailedElement detailElem = new CRevDetailedElement(elem))
				{
					m_selDetailElements.Add(detailElem);
				}
			}
		}
		
		/// <summary>
		/// Constructor with new duct type and list of elements.
		/// Used when change duct type
		/// </summary>
		/// <param name="newDuctType">New duct type.</param>
		/// <param name="elementList">List of elements to be changed.</param>
		public CRevProductSerieChanger(DuctType newDuctType, List<Element> elementList)
		{
			m_elementList = elementList;
			if (newDuctType == null)
			{
				throw new ArgumentNullException("newDuctType cannot be null. Perhaps you should use another ctor overload.", "newDuctType");
			}
			// The pipe type stays unset with this overload, so only duct-based changes have a
			// replacement type to use.
			m_newDuctType = new CRevCurveType(newDuctType);
			m_document = newDuctType.Document;
			m_changedElements = 0;
			m_failProcessor = new CRevResolveError();
			m_result = new CRevOperationResult();
			m_changedDetailElements = new List<CRevDetailedElement>();
			m_selDetailElements = new List<CRevDetailedElement>();
			
			foreach(Element elem in m_elementList)
			{
				using (CRevDetailedElement detailElem = new CRevDetailedElement(elem))
				{
					m_selDetailElements.Add(detailElem);
				}
			}
		}
		
		/// <summary>
		/// Checks whether the elements are valid to change.
		/// </summary>
		/// <param name="cat">Category.</param>
		/// <param name="valueFrom">Selected value.</param>
		public bool isChangeable(BuiltInCategory cat, string valueFrom)
		{
			bool ret = true;
			bool found = false;
			List<Element> newSelection = null;
			// The wildcard "*" accepts the selection as it is and leaves the element list
			// untouched.
			if (valueFrom.CompareTo("*") == 0)
			{
				return true;
			}
				
			newSelection = new List<Element>();
			if (cat == BuiltInCategory.OST_DuctCurves)
			{
				DuctType wantedDT = null;
				// The named duct type is looked up in the document, and the first match is used;
				// if there is no match, nothing is changeable.
				List<ElementType> dtlist = ElementIter.ElementTypes(m_document, BuiltInCategory.OST_DuctCurves, valueFrom);
				if (dtlist.Count > 0)
				{
					wantedDT = (DuctType)dtlist[0];
				}
				else
				{
					return false;
				}

				foreach (Element element in m_elementList)
				{
					// Elements of any other category fall to the default case and are dropped from
					// the narrowed selection.
					switch ((int)Welvidor.BelviLix.Common.Element.ElementBase.CategoryOf64(element))
					{
						case (int)BuiltInCategory.OST_DuctFitting:
							FamilyInstance curveFitting = (FamilyInstance)element;
							// ret is always true here, so a fitting is kept when one of the wanted
							// type's routing rules names a part whose name matches the fitting's
							// symbol name.
							if (compareFittingNames(wantedDT, curveFitting) == ret)
							{
								newSelection.Add(element);
								found = true;
							}
							break;
						case (int)BuiltInCategory.OST_DuctCurves:
							Duct ductElem = (Duct)element;
							// A duct segment is kept only when its current type name equals
							// valueFrom exactly.
							if (ductElem.DuctType.Name == valueFrom)
							{
								newSelection.Add(element);
								found = true;
							}
							break;
						default:
							break;
					}
				}
			}
			else if (cat == BuiltInCategory.OST_PipeCurves)
			{
				PipeType wantedPT = null;
				List<ElementType> ptlist = ElementIter.ElementTypes(m_document, BuiltInCategory.OST_PipeCurves, valueFrom);
				if (ptlist.Count > 0)
				{
					wantedPT = (PipeType)ptlist[0];
				}
				else
				{
					return false;
				}

				foreach (Element element in m_elementList)
				{
					switch ((int)Welvidor.BelviLix.Common.Element.ElementBase.CategoryOf64(element))
					{
						case (int)BuiltInCategory.OST_PipeFitting:
							FamilyInstance curveFitting = (FamilyInstance)element;
							if (compareFittingNames(wantedPT, curveFitting) == ret)
							{
								newSelection.Add(element);
								found = true;
							}
							break;
						case (int)BuiltInCategory.OST_PipeCurves:
							Pipe pipeElem = (Pipe)element;
							if (pipeElem.PipeType.Name == valueFrom)
							{
								newSelection.Add(element);
								found = true;
							}
							break;
						default:
							break;
					}
				}
			}

			// A category other than ducts or pipes never sets found, so the method returns false
			// and the list stays as it was. For example, with valueFrom naming a duct type and a
			// selection of two matching ducts and one pipe, the list shrinks to the two ducts.
			if (found)
			{
				m_elementList.Clear();
				m_elementList.AddRange(newSelection);
			   
				// The wrapped list is rebuilt so that the later change methods see only the
				// narrowed selection.
				m_selDetailElements = new List<CRevDetailedElement>();
				foreach (Element elem in m_elementList)
				{
					using (CRevDetailedElement detailElem = new CRevDetailedElement(elem))
					{
						m_selDetailElements.Add(detailElem);
					}
				}
			}
			return found;
		}
		
		/// <summary>
		/// Get the number of changed elements.
		/// </summary>
		/// <returns>Number of changed elements.</returns>
		public int changedElements()
		{
			int retVal = 0;
			retVal = m_changedElements;
			return retVal;
		}
		
		/// <summary>
		/// Start progress bar
		/// </summary>
		/// <param name="header">Header message</param>
		/// <param name="endCount">End count</param>
		public void startProgressBar(string header, int endCount)
		{
			String message = null;
			m_progressBar = new CRevThreadedProgressBar();
			message = CRevString.localStr(22210, "Updating the project, please wait... ");
			// The bar runs from 0 to endCount in steps of 1, and each change loop calls step once
			// per processed item.
			m_progressBar.start(0, endCount, 1, header, message, true);
		}

		/// <summary>
		/// Stop progress bar
		/// </summary>
		public void stopProgressBar()
		{
			// Calling this before any start, or after the bar has already stopped, does nothing.
			byte progressBarExists = (m_progressBar != null) ? (byte)1 : (byte)0;
			if ((progressBarExists != 0) && m_progressBar.isStarted())
			{
				m_progressBar.stop();
			}
		}
		
		/// <summary>
		/// Failure handler. Preprocesses the failures and reports an error
		/// for the current element if any element failed.
		/// </summary>
		/// <param name="sender">Event sender. Revit application.</param>
		/// <param name="eventArgs">Event arguments.</param>
		public void handleFailures(object sender,
			Autodesk.Revit.DB.Events.FailuresProcessingEventArgs eventArgs)
		{
			bool reportFailures = true;
			CRevResolveError failPreprocessor = null;
			FailuresAccessor failuresAccessor = null;
			
			// A fresh preprocessor is used for each failure event, so failedElements only holds
			// the failures from this event.
			failPreprocessor = new CRevResolveError();
			failuresAccessor = eventArgs.GetFailuresAccessor();
			
			FailureProcessingResult result = failPreprocessor.PreprocessFailures(failuresAccessor);

			// An error is logged only when event reporting is on, at least one element failed, and
			// changeNewFittingsType has set a current element.
			if (m_eventReporting == reportFailures
				&& failPreprocessor.failedElements().Count > 0
				&& m_currentElement != null)
			{
				m_result.addResultMessage(CRevString.localStr(73260, "Something went wrong while changing fitting."),
					0, CRevResultMessage.ResultType.Error, m_currentElement);
			}
			// The preprocessor's result is passed back to Revit, which then decides whether to
			// continue, roll back or retry.
			eventArgs.SetProcessingResult(result);
		}
		
		/// <summary>
		/// Commit the transaction and log the results.
		/// </summary>
		/// <param name="transaction">Transaction to commit.</param>
		public void commitTransaction(CRevTransaction transaction)
		{
			ElementId id = null;
			List<ElementId> failElements = null;
			// The commit happens first, so the failure list read next holds what m_failProcessor
			// collected during that commit.
			transaction.Commit();
			failElements = m_failProcessor.failedElements();
			if (failElements.Count > 0)
			{
				foreach (ElementId id2 in failElements)
				{
					id = id2;
					Element elem = m_document.GetElement(id);
					// Elements that no longer exist in the document after the commit get no
					// message.
					if (elem != null)
					{
						m_result.addResultMessage(CRevString.localStr(73260, "Something went wrong while changing fitting."),
						0, CRevResultMessage.ResultType.Error, m_document.GetElement(id));
					}
				}
			}
		}

		/// <summary>
		/// Changes taps type automatically if taps are valid.
		/// </summary>
		private bool changeTapsType()
		{
			foreach (CRevDetailedElement elem in m_selDetailElements)
			{
				if(!CRevDocument.isValidElement(m_document, elem.ElemID))
				{
					continue;
				}
				// Only elements whose partType is 10 or 11 pass this filter; every other element
				// is left for the other change methods.
				if ((elem.partType != 11 && elem.partType != 10) || elem.partType == 22 || elem.partType == 21)
				{
					continue;
				}
				
				// The second argument asks for the junction variant of the fitting type from the
				// new duct type's routing preferences.
				Element newType = m_newDuctType.activeFittingType((PartType)elem.partType, true);
				if (newType != null)
				{
					// If the type is the same, no need to change anything
					if (elem.element.Name.CompareTo(newType.Name) == 0)
					{
						continue;
					}
					elem.changeType(newType);
					m_changedElements++;
					// After a type change, the product parameter and the stored connector
					// properties are reset so that they do not describe the old part.
					initParams(elem);
				}
				else
				{
					CRevCurveElement mainCurve = null;
					CRevConnector tapConnector = null;
					// If the routing preferences give no replacement, the fitting's neighbours are
					// sorted: a neighbour on a curve connector is taken as the main duct, and any
					// other neighbour as the tap side. When there are several of either, the last
					// one seen wins.
					foreach (CRevConnector connector in elem.neighbours)
					{
						if (connector.connector.ConnectorType == ConnectorType.Curve)
						{
							mainCurve = new CRevCurveElement(connector.owner);
						}
						else
						{
							tapConnector = connector;
						}
					}

					if (mainCurve == null || tapConnector == null)
					{
						continue;
					}
					double angle = mainCurve.direction.AngleTo(tapConnector.direction);
					// 57.2957795 is 180/π and converts radians to degrees; for example, 1.5708 rad
					// becomes about 90.0002, which rounds to 90.
					angle = angle * 57.2957795;
					double roundedAngle = Math.Round(angle);
					// Only a perpendicular branch is rebuilt: the fitting is disconnected and
					// deleted, and the tap-side curve is joined directly to the main duct through
					// connectWithTap.
					if ((bool)mainCurve && (bool)tapConnector && roundedAngle == 90)
					{
						List<CRevConnector> tapNeighbours = elem.disconnect();
						m_document.Delete(elem.element.Id);
						mainCurve.connectWithTap(new CRevCurveElement(tapConnector.owner));
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Change duct parts to corresponding new types.
		/// </summary>
		/// <returns>Id list of changed duct parts.</returns>
		List<ElementId> changeDuctsAndFittingsType()
		{
			List<ElementId> changedIdList = new List<ElementId>();
			foreach (CRevDetailedElement elem in m_selDetailElements)
			{
				if(!CRevDocument.isValidElement(m_document, elem.ElemID))
				{
					continue;
				}
				if (elem.category64 == (long)BuiltInCategory.OST_DuctFitting)
				{
					// Part types 10 and 11 are skipped here because changeTapsType handles them.
					if (elem.partType == 11 ||
					    elem.partType == 10)
					{
						continue;
					}
					bool isJunctionFitting;
					// A fitting with fewer than two end connectors, or whose first two end
					// connectors share a shape, is treated as a junction; differing shapes ask for
					// a transition part instead.
					if (elem.endConnectors.size >= 2 &&
					    elem.endConnectors.op_Subscript(0).Shape != elem.endConnectors.op_Subscript(1).Shape)
					{
						// Invalid junction fitting, doesn't have same shape connectors - Change to transition
						isJunctionFitting = false;
					}
					else
					{
						isJunctionFitting = true;
					}

					Element newType = m_newDuctType.activeFittingType((PartType)elem.partType, isJunctionFitting);
					if (newType != null)
					{
						elem.changeType(newType);
						changedIdList.Add(elem.ElemID);
					}
					// The counter rises for every fitting that reaches this point, while only
					// fittings that actually got a new type go into the returned id list.
					m_changedElements++;

					initParams(elem);
				}
				else if (elem.category64 == (long)BuiltInCategory.OST_DuctCurves)
				{
					// Duct segments take the new duct type's curve type directly, with no
					// routing-preference lookup.
					elem.changeType(m_newDuctType.curveType);
					changedIdList.Add(elem.ElemID);
					m_changedElements++;
				}
			}
			return changedIdList;
		}
		
		/// <summary>
		/// Changes curve and fitting types.
		/// </summary>
		/// <returns>Id list of changed elements, or null.</returns>
		List<ElementId> changeCurvesAndFittingsType()
		{
			List<ElementId> changedIdList = new List<ElementId>();
			
			startProgressBar(CRevString.localStr(69643, "Changing elements"), m_selDetailElements.Count);
			
			// changeElementTypes fills changedIdList by reference and returns the changed
			// wrappers; a null result ends the method with null.
			if ((m_changedDetailElements = changeElementTypes(ref changedIdList, m_selDetailElements)) == null)
			{
				return null;
			}
			stopProgressBar();
			foreach (CRevDetailedElement elem in m_changedDetailElements)
			{
				changedIdList.Add(elem.ElemID);
			}
			if (m_changedDetailElements != null)
			{
				// The counter is overwritten here with the number of changed wrappers, so counts
				// from earlier calls do not carry over.
				m_changedElements = m_changedDetailElements.Count;
			}
			return changedIdList;
		}
		

		/// <summary>
		/// Used when a curve has collapsed to zero length, so that its connections can be separated
		/// before the types change.
		/// </summary>
		private Element fixZeroLengthCurve(MEPCurve curve)
		{
			Element retValue = null;
			CRevConnector disconnected = null;
			XYZ moveStep = null;
			XYZ moveToPoint = null;

			using (CRevConnectorSet connectors = new CRevConnectorSet(curve.ConnectorManager.Connectors))
			{
				foreach (CRevConnector item in connectors)
				{
					CRevConnector neighbour = item.neighbour();
					// Neighbours that are missing or no longer valid are passed over.
					if (neighbour == null || !neighbour.isValid)
					{
						continue;
					}

					bool isNotTap = false;
					if ((bool)neighbour)
					{
						// Only a neighbour whose owner is not a tap is disconnected; tap
						// connections are left in place.
						using (CRevDetailedElement branch = new CRevDetailedElement(neighbour.owner))
						{
							isNotTap = !branch.isTap();
						}
					}

					if (isNotTap)
					{
						try
						{
							moveStep = neighbour.direction;
							item.connector.DisconnectFrom(neighbour.connector);
							retValue = neighbour.owner;
							disconnected = item;
							// The loop stops at the first successful disconnect, so at most one
							// neighbour is separated per call.
							break;
						}
						catch (Autodesk.Revit.Exceptions.InvalidOperationException)
						{
							// A disconnect that Revit refuses clears moveStep, and the loop moves
							// on to the next connector.
							moveStep = null;
						}
					}
				}

				if ((bool)disconnected && moveStep != null)
				{
					// The freed connector moves 3 mm against the neighbour's direction;
					// ConvertToInternalUnits turns the 3 mm into Revit's internal feet, about
					// 0.00984.
					moveToPoint = CRevGeomUtils.move(disconnected.connector.Origin, moveStep.Negate(), UnitUtils.ConvertToInternalUnits(3.0, UnitTypeId.Millimeters));
					disconnected.moveTo(moveToPoint);
				}
			}
			// Returns the owner of the disconnected neighbour, or null when no connection could be
			// separated.
			return retValue;
		}
		
		/// <summary>
		/// Change new fittings type.
		/// </summary>
		/// <param name="cat">BuiltInCategory of the element to change.</param>
		/// <param name="addedElements">List of elements to change.</param>
		/// <param name="changedIdList">List of already changed elements.</param>
		/// <param name="useOwnTransaction">Whether each change runs in its own transaction.</param>
		/// <returns>False if the progress was cancelled, otherwise true.</returns>
		bool changeNewFittingsType(BuiltInCategory cat, List<ElementId> addedElements, List<ElementId> changedIdList, bool useOwnTransaction)
		{
			CRevResolveError failPreprocessor = null;
			List<CRevDetailedElement> tmpList = null;
			ElementId elemId = null;
			ElementId id = null;
			Element element = null;
			startProgressBar(CRevString.localStr(69643, "Changing elements"), addedElements.Count);
			failPreprocessor = new CRevResolveError();
			// The custom transaction routes failures through failPreprocessor and runs silently,
			// with errors that cannot be ignored kept hidden from the user.
			using (CRevCustomTransaction transaction = new CRevCustomTransaction(failPreprocessor, m_document, CRevString.localStr(73258, "Change curve and fitting types")))
			{
				transaction.silentMode = true;
				transaction.hideUnignorableErrors = true;
				tmpList = new List<CRevDetailedElement>();
				// Ids that were already changed and still resolve to an element are added to
				// m_changedDetailElements first, so they appear in the final result too.
				foreach (ElementId changedId in changedIdList)
				{
					elemId = changedId;
					Element changedElement = null;
					changedElement = m_document.GetElement(elemId);
					if (changedElement != null)
					{
						CRevDetailedElement detailChangedElem = new CRevDetailedElement(changedElement);
						tmpList.Add(detailChangedElem);
					}
				}
				m_changedDetailElements.AddRange(tmpList);

				foreach (ElementId addId in addedElements)
				{
					id = addId;
					// Added elements that were already changed are not processed a second time.
					if (!changedIdList.Contains(id))
					{
						element = m_document.GetElement(id);
						if (element != null)
						{
							// Enter only elements that are needed
							CRevDetailedElement mainElement = new CRevDetailedElement(element);
							// Only elements of the requested category go on, and part types 10,
							// 11, 21 and 22 are excluded below.
							if ((long)cat != mainElement.category64)
							{
								continue;
							}
							if (mainElement.partType == 11 ||
							    mainElement.partType == 10 ||
							    mainElement.partType == 22 ||
							    mainElement.partType == 21)
							{
								continue;
							}
							// here is only duct or pipe fittings now
							bool isJunctionFitting = true;
							if (cat == BuiltInCategory.OST_DuctFitting)
							{
								if (mainElement.endConnectors.size >= 2 &&
									mainElement.endConnectors.op_Subscript(0).Shape != mainElement.endConnectors.op_Subscript(1).Shape)
								{
									// Invalid junction fitting, doesn't have same shape connectors - Change to transition
									isJunctionFitting = false;
								}
								else
								{
									isJunctionFitting = true;
								}
							}

							Element newType = null;
							if (cat == BuiltInCategory.OST_PipeFitting)
							{
								// For pipe fittings, a size-specific replacement is tried first,
								// using the first connector's size; the junction-based lookup is
								// the fallback when that gives nothing.
								if (mainElement.connectors.connectorAt(0) != null)
								{
									newType = m_newPipeType.activeFittingType((PartType)mainElement.partType, mainElement.connectors.connectorAt(0).size);
								}
								if (newType == null)
								{
									newType = m_newPipeType.activeFittingType((PartType)mainElement.partType, isJunctionFitting);
								}
							}
							else
							{
								newType = m_newDuctType.activeFittingType((PartType)mainElement.partType, isJunctionFitting);
							}

							if (newType != null)
							{
								if (useOwnTransaction == true)
								{
									transaction.Start();

									// m_currentElement lets handleFailures attach failures raised
									// during this element's commit to the right element.
									m_currentElement = mainElement.element;
									CRevProductElement newElem = new CRevProductElement(mainElement.element);

									CRevElement prt = new CRevElement(newType);
									CRevConnectorsPropertiesStorage props = newElem.connectorsProperties;
									long elementIdValue = ElemId.GetValue(newElem.element.Id);
									// The message is built before the change, while the element's
									// name and id can still be read.
									String errorResult = "Element: " + newElem.element.Name + " ID: " + elementIdValue.ToString() + " was deleted.";
									try
									{
										newElem.changeType(prt, props, false);
									}
									catch (NullReferenceException)
									{
										m_result.addResultMessage(errorResult, 0, CRevResultMessage.ResultType.Error, newElem.element);
									}

									if (newElem != null)
									{
										// The connector properties parameter is set to an empty
										// string after the change.
										Welvidor.RevitCommonUtils.CElementParameters.setValue(newElem.element, Welvidor.RevitCommonUtils.CSharedParamId.ConnectorsPropertiesStorage, "");
									}

									// A commit that ends in any status other than Committed is
									// logged as an error for that fitting, and processing moves on
									// to the next one.
									if (transaction.Commit() != TransactionStatus.Committed)
									{
										m_result.addResultMessage(CRevString.localStr(73260, "Something went wrong while changing fitting."), 0,
										CRevResultMessage.ResultType.Error, mainElement.element);
									}
								}
								else
								{
									// Without its own transaction, the change runs inside whatever
									// transaction the caller has open.
									mainElement.changeType(newType);
								}
								m_changedDetailElements.Add(mainElement);
								m_changedElements++;
							}
							else
							{
								// A fitting with no replacement in the routing preferences stays
								// unchanged and is reported as a warning.
								m_result.addResultMessage("Replacement part is not defined in routing preferences.", 0, CRevResultMessage.ResultType.Warning, mainElement.element);
							}
						}
					}
					// A step that returns false means the user cancelled, and the method returns
					// false at once.
					if (!m_progressBar.step())
					{
						return false;
					}
				}
				stopProgressBar();
			}
			return true;
		}

		/// <summary>
		/// True when the fitting's type, by name, is one of the fittings the curve type's routing
		/// preferences name.
		/// </summary>
		private bool compareFittingNames(MEPCurveType curveType, FamilyInstance fitting)
		{
			RoutingPreferenceManager manager = curveType.RoutingPreferenceManager;
			// Every rule group is searched, in enum order, and every rule within each group,
			// stopping at the first part whose name matches.
			foreach (RoutingPreferenceRuleGroupType group in Enum.GetValues(typeof(RoutingPreferenceRuleGroupType)))
			{
				int count = manager.GetNumberOfRules(group);
				for (int i = 0; i < count; i++)
				{
					// Rules whose part id no longer resolves to an element are skipped.
					Element part = m_document.GetElement(manager.GetRule(group, i).MEPPartId);
					if (part != null && part.Name == fitting.Symbol.Name)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void initParams(CRevElement curveElem)
		{
			curveElem.Parameters.resetValue((CParamId)CRevParam.P_PRODUCT);
			curveElem.Parameters.resetValue((CSharedParamId)CSharedRevParamId.ConnectorsPropertiesStorage);
		}
		          
		/// <summary>
		/// Collects the error and warning messages written by the change and failure methods.
		/// </summary>
		private CRevOperationResult m_result;
		/// <summary>
		/// The fitting being changed in its own transaction; read by handleFailures.
		/// </summary>
		private Element m_currentElement;
		/// <summary>
		/// Supplies the failed element ids that commitTransaction reports after its commit.
		/// </summary>
		private CRevResolveError m_failProcessor;
		/// <summary>
		/// Must be true for handleFailures to log anything.
		/// </summary>
		private bool m_eventReporting;
		/// <summary>
		/// Replaced on every startProgressBar call; null until the first call.
		/// </summary>
		private CRevThreadedProgressBar m_progressBar;
		/// <summary>
		/// Replacement duct type together with its routing preferences; set only by the duct
		/// constructor.
		/// </summary>
		private CRevCurveType m_newDuctType;
		/// <summary>
		/// Replacement pipe type together with its routing preferences; set only by the pipe
		/// constructor.
		/// </summary>
		private CRevCurveType m_newPipeType;
		/// <summary>
		/// Wrappers of changed elements, filled by changeCurvesAndFittingsType and extended by
		/// changeNewFittingsType.
		/// </summary>
		private List<CRevDetailedElement> m_changedDetailElements;
		/// <summary>
		/// Running count of changes, returned by changedElements.
		/// </summary>
		private int m_changedElements;
		private Document m_document;
		/// <summary>
		/// The same list object the caller passed in; isChangeable may narrow it.
		/// </summary>
		private List<Element> m_elementList;
		/// <summary>
		/// Wrappers of the current selection, which the change loops iterate over.
		/// </summary>
		private List<CRevDetailedElement> m_selDetailElements;
	}
}
